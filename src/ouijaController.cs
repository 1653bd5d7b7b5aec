/*
 * Moves a ouija planchette over the board to spell a word passed to writeWord, one spot at a time.
 * Update is a state machine driven by index. It glides toward targetedPosition and waits pause
 * seconds once there. It then picks the next spot from positions, through findIndexChar or the
 * whole-word spots for "yes", "no" and "goodbye". After the last spot it returns to a rest
 * position, waits again and clears isWriting.
 */
using UnityEngine;
using System;


public class ouijaController : MonoBehaviour {

    public float pause;
    /// <summary>
    /// Must hold at least 39 entries: 0-25 for letters, 26-35 for digits, 36-38 for the whole
    /// words.
    /// </summary>
    public Vector3[] positions;

	public string currentWord;
	public char currentLetter;
	public bool isWriting;

	int index;
	Vector3 targetedPosition;
    float timerPause;
	
	AudioSource audioSource;
	
	// Use this for initialization
	void Start () {
		targetedPosition = transform.localPosition;

		audioSource = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
		if(isWriting)
		{
            float distanceToDest = Vector3.Distance(targetedPosition, transform.localPosition);

            // A step happens only when the planchette is within 0.05 of its target and has rested
            // at least pause seconds.
            if (distanceToDest < 0.05f && timerPause >= pause)
            {
                if (index < currentWord.Length)
                {
                    int indexChar = -1;

                    // For the three whole words, currentLetter holds just their first letter.
                    currentLetter = currentWord[index];

                    //pour les mots et les chiffres, ce qu'il y a les plus bas sur le ouija
                    if (currentWord == "yes")
                    {
                        indexChar = 36;
                    }
                    else if (currentWord == "no")
                    {
                        indexChar = 37;
                    }
                    else if (currentWord == "goodbye")
                    {
                        indexChar = 38;
                    }
                    else
                    {
                        indexChar = findIndexChar(currentLetter);
                    }

                    // A whole word takes its one spot once, as a single step.
                    if (indexChar >= 36)
                    {
                        // Jumping index to the last character makes the increment below reach
                        // Length, so the next step goes straight to the rest position.
                        index = currentWord.Length - 1;
                    }

                    // The pause restarts even for an unknown character (-1, such as a space), so
                    // the planchette waits again on the spot it already occupies.
                    timerPause = 0;

                    if (indexChar != -1)
                    {
                        // The sound plays only when the target changes, so a repeated letter such
                        // as "ll" stays put and silent.
                        if(audioSource != null && targetedPosition != positions[indexChar])
                        {
                            audioSource.Play();
                            
                        }

                        targetedPosition = positions[indexChar];
                    }

                    index++;

                }
                else if (index == currentWord.Length)
                {
                    //le mot est écrit : on efface les lettres, on met la planchette au milieu 
                    currentWord = string.Empty;
                    currentLetter = char.MinValue;

                    if(audioSource != null)
                    {
                        audioSource.Play();
                    }

                    // After the last letter, the planchette returns to this fixed local spot with
                    // a sound. index becomes Length + 1, so the following step ends writing.
                    targetedPosition = new Vector3(0.62f, -2.02f, -1);

                    timerPause = 0;

                    //on incrémente une fois de plus pour pas entrer dans le else
                    index ++;

                }
                else
                {
                    // Reached only after resting at the rest spot; index is reset so the next
                    // writeWord starts from the first character.
                    index = 0;

                    isWriting = false;
                }

            }
			else if(distanceToDest < 0.05f && timerPause < pause)
			{
				timerPause += Time.deltaTime;
			}
            else if (distanceToDest > 0.05f)
            {
                Vector3 direction = targetedPosition - transform.localPosition;
                // Each frame covers one fifteenth of the remaining gap, so the motion eases out:
                // 1.5 units away gives a 0.1 step, then about 0.093.
                Vector3 newPosition = transform.localPosition + (direction / 15);

                transform.localPosition = newPosition;
            }
        }
	}

	public void writeWord(string word)
	{
		// Calls made while a word is still being written are ignored.
		if(!isWriting)
		{
			isWriting = true;
			currentWord = word;
			index = 0;
		}


	}

    /// <summary>
    /// Maps a character to its slot in positions: 'a'-'z' in either case give 0-25, '1'-'9' give
    /// 26-34 (e.g. '3' gives 28), '0' gives 35, and anything else gives -1.
    /// </summary>
    public int findIndexChar(char currentLetter)
    {
        int result = -1;

        if(Char.IsNumber(currentLetter))
        {
            int resultNumber = Int32.Parse(currentLetter.ToString());
            if(resultNumber > 0)
            {
                return 25 + Int32.Parse(currentLetter.ToString());
            }
            else
            {
                return 35;
            }
        }
            

        currentLetter = char.ToLower(currentLetter);

        switch (currentLetter)
        {
            case 'a':
                result = 0;
                break;

            case 'b':
                result = 1;
                break;

            case 'c':
                result = 2;
                break;

            case 'd':
                result = 3;
                break;

            case 'e':
                result = 4;
                break;

            case 'f':
                result = 5;
                break;

            case 'g':
                result = 6;
                break;

            case 'h':
                result = 7;
                break;

            case 'i':
                result = 8;
                break;

            case 'j':
                result = 9;
                break;

            case 'k':
                result = 10;
                break;

            case 'l':
                result = 11;
                break;

            case 'm':
                result = 12;
                break;

            case 'n':
                result = 13;
                break;

            case 'o':
                result = 14;
                break;

            case 'p':
                result = 15;
                break;

            case 'q':
                result = 16;
                break;

            case 'r':
                result = 17;
                break;

            case 's':
                result = 18;
                break;

            case 't':
                result = 19;
                break;

            case 'u':
                result = 20;
                break;

            case 'v':
                result = 21;
                break;

            case 'w':
                result = 22;
                break;

            case 'x':
                result = 23;
                break;

            case 'y':
                result = 24;
                break;

            case 'z':
                result = 25;
                break;


            default:
                break;
        }

        return result;

    }

}
