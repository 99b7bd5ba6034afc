/*
 * Runs configured actions once at startup, chosen by the active quality level. Start gets the
 * current quality level's name and compares it with each QualityItem's pipe-separated name list.
 * Each matching item goes to PerformQualityAction, which either toggles a whole GameObject,
 * toggles a named component on it, or sets a property by reflection. Items run in array order, so
 * a later item can undo what an earlier one did.
 */
using UnityEngine;
using System.Reflection;
using System.Collections.Generic;

public class DynamicQuality : MonoBehaviour
{
	public QualityItem[] qualityList;

	static Dictionary<string, int> menuFactory;

	
	void Start()
	{
		string curQuality = QualitySettings.names [QualitySettings.GetQualityLevel()];		
		
		foreach (QualityItem item in qualityList) {
			// Empty entries are dropped, so "Low||High" behaves like "Low|High". The break keeps
			// an item from running twice when its list names the current level more than once.
			string[] nList = item.qualityName.Split(new char[]{'|'}, System.StringSplitOptions.RemoveEmptyEntries);
			foreach(string n in nList) {
				if (n == curQuality) {					
					PerformQualityAction(item);
					break;
				}
			}
		}
	}
	
	void PerformQualityAction(QualityItem item)
	{
		if (item.targets == null) {
			return;
		}
		print ("Dynamic quality, " + item.qualityName + " " + item.qualityAction);

		switch(item.qualityAction)
		{
		case "Enable":
			foreach(GameObject g in item.targets) {
				if (string.IsNullOrEmpty(item.component)) {
					g.SetActive(true);
				}
				else {
					// The component is found by type name. Only a MonoBehaviour or Renderer result
					// is toggled; a component of any other type is left unchanged.
					MonoBehaviour mb = g.GetComponent(item.component) as MonoBehaviour;
					Renderer rn = g.GetComponent(item.component) as Renderer;
					if (mb) {
						mb.enabled = true;
					}
					else if (rn) {
						rn.enabled = true;
					}
				}
			}
			break;
		case "Disable":
			foreach(GameObject g in item.targets) {
				if (string.IsNullOrEmpty(item.component)) {
					g.SetActive(false);
				}
				else {
					MonoBehaviour mb = g.GetComponent(item.component) as MonoBehaviour;
					Renderer rn = g.GetComponent(item.component) as Renderer;
					if (mb) {
						mb.enabled = false;
					}
					else if (rn) {
						rn.enabled = false;
					}
				}
			}
			break;
		case "SetProperty":
			foreach(GameObject g in item.targets) {
				Component comp = g.GetComponent(item.component);
				Component[] comps = item.recursive ? g.GetComponentsInChildren(comp.GetType())
					: new Component[]{comp};
				foreach(Component c in comps) {
					PropertyInfo info = c.GetType().GetProperty(item.variableName);
					// The stored string is parsed by property type: bool.Parse for bool, invariant
					// culture for float so that "0.5" reads the same in every locale, and
					// int.Parse for int. Any other property type receives the raw string.
					if (info.PropertyType == typeof(bool)) {
						info.SetValue(c, bool.Parse(item.variableValue), null);    	
					}
					else if (info.PropertyType == typeof(float)) {
						info.SetValue(c, float.Parse(item.variableValue, System.Globalization.CultureInfo.InvariantCulture), null);
					}	
					else if (info.PropertyType == typeof(int)) {
						info.SetValue(c, int.Parse(item.variableValue), null);    	
					}
					else {
						info.SetValue(c, item.variableValue, null);	
					}
				}
			}
			break;
		}		
	}	
}
