/*
 * Holds one step of a cutscene: an animator state name, an optional trigger name and optional
 * message keys, all set once by a constructor and exposed read-only.
 */
using UnityEngine;

public class CutSceneObject
{
    private string nomEtat;
	private string triggerName;
	private string[] messages;

	//Constructeur
	public CutSceneObject(string nom, string trigger, string[] msgs)
	{
        nomEtat = nom;
		triggerName = trigger;
		messages = msgs;
	}

	//Etat sans message ni trigger
	public CutSceneObject(string nom) : this(nom, null, null)
	{
	}

	//Etat avec trigger, sans message
	public CutSceneObject(string nom, string trigger) : this(nom, trigger, null)
	{
	}

	//Accesseurs
    public string NomEtat
    {
        get 
		{ 
			return nomEtat; 
		}
    }

	public string TriggerName
	{
		get 
		{ 
			return triggerName; 
		}
	}

	
	/// <summary>
	/// Null for states built without messages, so callers must check it before indexing.
	/// </summary>
	public string[] Messages
	{
		get 
		{ 
			return messages; 
		}
	}
}
