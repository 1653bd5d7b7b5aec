using UnityEngine;
using UnityEngine.Events;

namespace Goetia
{
	/// <summary>
	/// Base for clickable scenery. doIt plays a sound, runs the animation and doit_event, then
	/// picks a message from the enigma state.
	/// </summary>
	public class ActionComponent : MonoBehaviour 
	{
		public string message;
		public string idMessage;		// id du message à afficher si l'énigme n'est pas active ou ne peut pas être active
		public string idMessagePrecTriggOk;	// id du message à afficher si l'énigme n'est plus activable mais le trigger n'a pas été actif
		public string idMessageEnigmaOk;		// id du message si l'enigme est resolu = le trigger a été actif
		public string soundPath;
		public bool actionDisabled = false;
		public bool actionBlocked;
		public string triggerAnim;
		public bool isAnim = false;
	    public bool isEnigmaEnableAction = false;
	    public bool displayMessage = false;      //s'il faut afficher le message de precTriggerOk

	    private AudioSource _audio;
		protected PossessorComponent possessor;
		public UnityEvent doit_event;
		/// <summary>
		/// Looked up on first use and then cached.
		/// </summary>
		private AudioSource Audio
		{
			get
			{
				if (_audio == null)
				{
					_audio = GetComponent<AudioSource>();
				}

				return _audio;
			}
		}

		public virtual void Start()
		{
			if (doit_event == null)
			{
				doit_event = new UnityEvent();
			}
		}

	    void Update()
	    {
            // Needs an EnigmaComponent on the same object. This only ever clears actionDisabled
            // and never sets it back.
            if(isEnigmaEnableAction)
            {
                if(gameObject.GetComponent<EnigmaComponent>().verifTrigg())
                {
                    actionDisabled = false;
                }
            }
	    }

		public void playSound()
		{
			// An empty soundPath plays nothing. The clip plays once, without looping.
			if (soundPath != string.Empty)
			{
				Audio.clip = Resources.Load("sounds/" + soundPath, typeof(AudioClip)) as AudioClip;
				Audio.loop = false;
				Audio.Play();
			}
		}

		public virtual void doIt()
		{
			MessageBoxComponent messageComponent = gameObject.GetComponent<MessageBoxComponent>();

			// The sound plays even when the action is blocked.
			playSound();
			if (!actionBlocked)
            {
                if(isAnim)
			    {
                    gameObject.GetComponent<Animator>().SetBool(triggerAnim, true);
			    }

                EnigmaComponent enigma = gameObject.GetComponent<EnigmaComponent>();					// tout objet sur lequel on peut diriger le fantome à l'infini
			    // Subclass behaviour runs before the message and before activTrigg.
			    doit_event.Invoke(); // appel des fonctions specifique de l'héritage
             
				if (enigma != null)
				{                    
					if (messageComponent != null)
					{
						// Message priority: already solved first, then prerequisites met, then the
						// default message.
						if (enigma.trigger)
						{
							//on a déjà completé avant
							if (idMessageEnigmaOk != string.Empty)
							{
								messageComponent.Display(string.Empty, idMessageEnigmaOk);
							}
						}
						else if (enigma.verifTrigg())
						{
							if (idMessagePrecTriggOk != string.Empty)
							{
								messageComponent.Display(string.Empty, idMessagePrecTriggOk);
							}
						}
						else
						{
							messageComponent.Display(message, idMessage);
						}
					}
					// Called on every use, whichever message was shown.
					enigma.activTrigg();
				}
				else if(displayMessage)
			    {
                    messageComponent.Display(string.Empty, idMessagePrecTriggOk);
			    }
            }
			else
			{
                // Requires a MessageBoxComponent on this object.
                messageComponent.Display(message, idMessage);
            }    
        }
    }
}
