/*
 * Declares an empty attribute that carries no data and defines no behavior of its own.
 */
using UnityEngine;
using System;

public class RopePersistAttribute : Attribute
{
}
