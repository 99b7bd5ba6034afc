/*
 * Serializable record pairing a quality name and action with target objects, component, variable
 * name, value and recursion flag.
 */
using UnityEngine;

[System.Serializable]
public class QualityItem {
  public string qualityName;
  public string qualityAction; // Actually action "script"

  public GameObject[] targets;
  public string component;
  public string variableName;
  public string variableValue;
  public bool recursive;
}
