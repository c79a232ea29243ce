/*
 * MonoBehaviour whose Start and Update bodies are empty.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class RichTextAlpha : MonoBehaviour 
{
	void Start () 
	{
	}
	
	void Update () 
	{		
	}
}
