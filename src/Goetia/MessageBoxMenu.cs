/*
 * Shows a localized speech box on the UI canvas for a text id, reusing one MessageBox instance
 * held in newCamBox. Display loads the text and speaker through TextUtils and sizes the box to the
 * text within limits. It then places the box at a given point, a fixed point or the player, and
 * pushes it back inside the canvas bounds. Finally it moves the box under PanelResolution as that
 * panel's first child. newCamBox, pDialogMessage, xMess, yMess, fixTextPlace and positionPlaceText
 * come from MessageBoxComponent.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Goetia;

namespace Goetia {

public class MessageBoxMenu : MessageBoxComponent
{
    void Update()
    {

	}

	public void Display(string mess, string id, Vector3? position, int fontSize)
    {
        // An empty id shows nothing and leaves any existing box untouched.
        if (id != string.Empty)
        {
            GameObject canvas = GameObject.Find("Canvas_UI");
            // The prefab is instantiated only once; later calls reuse and reposition the same box.
            if (newCamBox == null)
            {
                GameObject messageBoxPrefab = (GameObject)Resources.Load("Prefabs/MessageBox", typeof(GameObject));
                newCamBox = UnityEngine.Object.Instantiate(messageBoxPrefab);
            }

            pDialogMessage = (newCamBox.transform.FindChild("Label")).GetComponent<Text>();
            // The box is parented to the canvas first, so its local position below is measured in
            // canvas units.
            newCamBox.transform.SetParent(canvas.transform);
            newCamBox.transform.localScale = Vector3.one;

            float xMin = 0;
            float yMin = 0;
            float xMax = 0;
            float yMax = 0;
            pDialogMessage.fontSize = fontSize;
            Vector2 vec;
            string realText;
            char speaker;
            TextUtils.GetLocalizationData(id, out realText, out speaker);
            // With no localized text, the label keeps whatever it showed before.
            if (realText != string.Empty) {
                pDialogMessage.text = realText;
            }

            // Speaker codes A, E, H and M choose a box sprite; any other code keeps the current
            // sprite.
            switch (speaker) {
                case 'A':
                    newCamBox.GetComponent<Image>().sprite = GlobalSettings.Instance.abigailTextBox;
                    break;
                case 'E':
                    newCamBox.GetComponent<Image>().sprite = GlobalSettings.Instance.elriasTextBox;
                    break;
                case 'H':
                    newCamBox.GetComponent<Image>().sprite = GlobalSettings.Instance.haborymTextBox;
                    break;
                case 'M':
                    newCamBox.GetComponent<Image>().sprite = GlobalSettings.Instance.malphasTextBox;
                    break;
            }

            // Without an explicit position, the box follows the player unless fixTextPlace pins it
            // to positionPlaceText.
            if (position == null)
            {
                if (!fixTextPlace)
                {
                    GameObject player = GameObject.FindGameObjectWithTag("Player");
                    vec = player.transform.position;
                }
                else
                {
                    vec = positionPlaceText;
                }
            }
            else
                vec = position.GetValueOrDefault();

            xMax = xMess;
            yMax = yMess;
            // Width grows to 110% of the text's preferred width, capped at 300 only when it grows.
            // Preferred 200 gives 220; preferred 350 gives 385, cut to 300. Height grows to the
            // preferred height plus 26.
            if (xMess < pDialogMessage.preferredWidth * 1.1f)
            {
                xMax = pDialogMessage.preferredWidth * 1.1f;
                if (xMax > 300) xMax = 300;
            }
            if (yMess < pDialogMessage.preferredHeight + 26)
            {
                yMax = pDialogMessage.preferredHeight + 26;
            }

            newCamBox.GetComponent<RectTransform>().sizeDelta = new Vector2(xMax, yMax);

            //Set position du panel
            newCamBox.transform.position = vec;
            // The world position is set first, then local z is zeroed so the box lies on the
            // canvas plane. Local x and y are read back for the bounds check.
            Vector3 finalPos = newCamBox.transform.localPosition;
            finalPos.z = 0;
            newCamBox.transform.localPosition = finalPos;
            vec.x = newCamBox.transform.localPosition.x;
            vec.y = newCamBox.transform.localPosition.y;

            //check if in camera
            xMin = vec.x;
            yMin = vec.y;
            xMax = vec.x + xMax;
            yMax = vec.y + yMax;
            float hCan = canvas.GetComponent<RectTransform>().sizeDelta.y;
            float wCan = canvas.GetComponent<RectTransform>().sizeDelta.x;

            // The canvas is treated as centred on the origin, and the box as extending right and
            // up from vec. An edge past a border shifts the box back by the overflow. With an
            // 800-wide canvas, x 350 and width 220, the right edge 570 exceeds 400, so x becomes
            // 180.
            if (xMax > wCan / 2)
            {
                vec.x = vec.x - (xMax - wCan / 2);
            }
            else if (xMin < -wCan / 2)
            {
                vec.x = vec.x - (xMin - (-wCan / 2));
            }

            if (yMax > hCan / 2)
            {
                vec.y = vec.y - (yMax - (hCan / 2));
            }
            else if (yMin < -hCan / 2)
            {
                vec.y = vec.y - (yMin - (-hCan / 2));
            }

            newCamBox.transform.localPosition = vec;

            pDialogMessage.enabled = true;

            GameObject panelResolution = GameObject.Find("PanelResolution");
            // The box is made the first child of PanelResolution, so it draws behind that panel's
            // other children. SetParent keeps the world position just computed.
            newCamBox.transform.SetParent(panelResolution.transform);
            newCamBox.transform.SetAsFirstSibling();
        }
	}
}

}
