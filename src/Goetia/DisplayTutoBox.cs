/*
 * Shows a single tutorial message box under Canvas_UI, sized to its localized text and moved
 * inside the canvas bounds. Display removes any box already showing before it builds the new one.
 * Update fades the text in and keeps counting for 20 seconds, then fades the text out and destroys
 * the box. The box can also close early on a click, or through CloseTuto.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Goetia
{

    public class DisplayTutoBox : MessageBoxComponent
    {

        public GameObject tutoBox;
        /// <summary>
        /// The tutorial name given to the latest Display. CloseTuto compares against it.
        /// </summary>
        private string currentTutoBox;
        /// <summary>
        /// When true, a mouse click closes the box once it has been shown for more than a second.
        /// </summary>
        private bool clickToClose = false;

        void Update()
        {

            // Fade the message out, then destroy the box
            if (newCamBox != null)
            {

                Text message = newCamBox.transform.FindChild("Label").GetComponent<Text>();

                if (timer >= 20f && boxOn)
                {
                    Color c = message.color;
                    // After 20 seconds the text alpha drops at twice the frame time, so a fully
                    // opaque label fades in about half a second.
                    c.a -= Time.deltaTime * 2f;
                    message.color = c;

                    if (c.a <= 0)
                    {
                        Destroy(newCamBox.gameObject);
                        boxOn = false;
                    }
                }
                else if (Input.GetMouseButton(0) && mNextAction > 1f && clickToClose && boxOn)
                {
                    Destroy(newCamBox.gameObject);
                    boxOn = false;
                }
                else if (timer < 20)
                {
                    timer += Time.deltaTime;

                    // Use this to prevent text distorsion at the time of azquisition.
                    Color message_color = message.color;

                    if (message_color.a < 1f)
                    {
                        message_color.a += Time.deltaTime * 2f;
                        message.color = message_color;
                    }

                    // Display disables the label, and this branch turns it back on after the first
                    // 0.0125 seconds.
                    if (timer > 0.0125f && boxOn)
                        message.enabled = true;

                    mNextAction += Time.deltaTime;
                }
            }
        }

        public void CloseTuto(string tutoName)
        {
            // Closes only when the name matches the latest Display, so a request to close an older
            // tutorial has no effect.
            if (currentTutoBox == tutoName)
            {
                Destroy(newCamBox.gameObject);
                boxOn = false;
            }
        }

        public override void Display(string mess, string id, Vector3? position, string tutoName)
        {
            // The shorter overloads default center and clickClose to false.
            Display(mess, id, position, tutoName, false);
        }

        public void Display(string mess, string id, Vector3? position, string tutoName, bool center)
        {
            Display(mess, id, position, tutoName, center, false);
        }

        public void Display(string mess, string id, Vector3? position, string tutoName, bool center, bool clickClose)
        {

            if (boxOn)
            {
                Destroy(newCamBox.gameObject);
            }
            clickToClose = clickClose;
            mNextAction = 0f;
            currentTutoBox = tutoName;

            // Canvas that stands for the dialog box
            GameObject canvas = GameObject.Find("Canvas_UI");

            newCamBox = Instantiate(tutoBox);
            newCamBox.transform.SetParent(canvas.transform);
            newCamBox.transform.localScale = new Vector3(1, 1, 1);

            // Variables used to check if the game object is within bounds
            float objectTopExtent = 0;
            float objectRightExtent = 0;
            float wMess = 0;
            float hMess = 0;

            Vector2 newPos;

            Text message = newCamBox.transform.FindChild("Label").GetComponent<Text>();

            // -1 means no size has been saved, so the default size is used. FontController saves
            // the chosen size under this key.
            int fs = PlayerPrefs.GetInt("FontSize", -1);
            if (fs == -1)
                fs = FontController.DEFAULT_FONT_SIZE;


            message.fontSize = fs;

            message.transform.FindChild("picto").gameObject.SetActive(false);

			string text = string.Empty;
			char speaker = '#';
			TextUtils.GetLocalizationData(id, out text, out speaker);

            // If the lookup returns an empty string, the label keeps the text it already has.
            if (text != string.Empty)
            {
                message.text = text;
            }

			// An explicit position takes priority. Otherwise the player's position is used, or
			// positionPlaceText when fixTextPlace is set.
			if (!position.HasValue)
			{
                if (!fixTextPlace)
                {
                    // Retrieving and calculating various variables
                    Vector2 playerPosition;

                    GameObject player = GameObject.FindGameObjectWithTag("Player");
                    playerPosition = player.transform.position;

                    newPos = playerPosition;
                }
                else
                {
                    newPos = positionPlaceText;
                }
            } else
			{
				newPos = position.Value;
			}

			// Adjust text box depending on the text height
			wMess = xMess;
			hMess = yMess;

			// The width starts at xMess and grows to 1.1 × the preferred text width, capped at
			// 400. Example: a preferred width of 300 gives 330, and 500 gives 550, cut to 400. The
			// cap applies only when the width grows.
			if (xMess < (message.preferredWidth * 1.1f))
			{
				wMess = message.preferredWidth * 1.1f;

                if (wMess > 400)
                    wMess = 400;
                
			}

			// The height is at least the preferred text height plus 26.
			if (yMess < (message.preferredHeight + 26))
			{
				hMess = (message.preferredHeight + 26);
			}

			newCamBox.GetComponent<UnityEngine.RectTransform>().sizeDelta = new Vector2(wMess, hMess);

			// Put the box at the center of the screen if centered is enabled
			if (center)
			{
				// Sets the position to minus half the box size on each axis. Example: a 330×80 box
				// goes to (-165, -40).
				newPos.x = wMess / -2;
				newPos.y = hMess / -2;
			}

			// Put the box at the clicked position
			newCamBox.transform.localPosition = (Vector3)newPos;
			// Sets z to 0 so the box stays in the canvas plane.
			Vector3 positionTemp = newCamBox.transform.localPosition;
			positionTemp.z = 0;
			newCamBox.transform.localPosition = positionTemp;

			newPos.x = newCamBox.transform.localPosition.x;
			newPos.y = newCamBox.transform.localPosition.y;

			// Calcul bound of dialog box
			objectRightExtent = newPos.x + wMess;
			objectTopExtent = newPos.y + hMess;

			float canvasHeight = canvas.GetComponent<UnityEngine.RectTransform>().sizeDelta.y;
			float canvasWidth = canvas.GetComponent<UnityEngine.RectTransform>().sizeDelta.x;
			
			// Make it fit at the screen in the camera box

			if ((objectRightExtent) > (canvasWidth / 2))
			{

				newPos.x -= (objectRightExtent - (canvasWidth / 2));

			}
			else if ((objectRightExtent) < -(canvasWidth / 2))
			{
				// When the right edge is below -half the width, this sets x to exactly
				// -canvasWidth/2. The vertical check below works the same way with hMess.
				newPos.x -= (objectRightExtent - (-(canvasWidth / 2))) - wMess;
			}

			if ((objectTopExtent) > (canvasHeight / 2))
			{
				newPos.y -= (objectTopExtent - (canvasHeight / 2));
			}
			else if ((objectTopExtent) < -(canvasHeight / 2))
			{
				newPos.y -= (objectTopExtent - (-(canvasHeight / 2))) - hMess;
			}

			// Effective movement
			newCamBox.transform.localPosition = (Vector3)newPos;
            
			// As the first child, the box draws behind the canvas's other children.
			newCamBox.transform.SetAsFirstSibling();

			// Update fades the text in starting from this reset timer.
			message.enabled = false;
			timer = 0;
			boxOn = true;
		}


		IEnumerator displayGlyph(Image picto)
		{

			// Required to awake the blink effect
			yield return new WaitForSeconds(0.01f);
			
			// Runs after a 0.01 second wait and restores the glyph to full scale.
			picto.transform.localScale = new Vector3(1, 1, 1);

		}

    }

}
