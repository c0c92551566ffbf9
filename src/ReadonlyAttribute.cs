/*
 * Empty PropertyAttribute subclass with no data, usable as a marker on serialized fields.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute { }
