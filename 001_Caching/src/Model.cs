/*
 * Base for the JSON-backed models. The empty ReadJson is overridden by subclasses.
 */
using SimpleJSON;

public class Model
{
	public virtual void ReadJson(JSONNode json)
	{
	}
}
