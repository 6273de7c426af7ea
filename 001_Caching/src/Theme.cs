/*
 * Holds a list of resource names and a list of resource objects as public fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class Theme : MonoBehaviour 
{
	public List<string> resourceNames;
	public List<Object> resources;
}
