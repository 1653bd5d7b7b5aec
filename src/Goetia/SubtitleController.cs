/*
 * Shows a subtitle for this object's sprite when displaySubtitles is set. A coroutine waits for
 * the sprite to become fully opaque, builds the subtitles prefab under Canvas_UI, and
 * InitSubtitles fills in the localized text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Goetia
{
public class SubtitleController  : MonoBehaviour
{
    private GameObject subtitles;
	private SpriteRenderer spriteRenderer;
	private Text subtitleText;
	private bool displaySubtitles = false;
	
	private void Start ()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		if(displaySubtitles)
			StartCoroutine("displaySubtitle");
	}
	
	IEnumerator displaySubtitle()
	{
		while( spriteRenderer.color.a < 1f)
		{
			yield return null;
		}
		var subtitlesPrefab = Resources.Load("Prefabs/subtitles", typeof(GameObject));
		subtitles = Instantiate (subtitlesPrefab) as GameObject;
		var canvas = GameObject.Find ("Canvas_UI");
		subtitles.transform.SetParent (canvas.transform);
		RectTransform subtitlesRectTransform = subtitles.GetComponent<RectTransform>();
		subtitles.transform.localScale = Vector3.one;
		subtitles.transform.localPosition = Vector3.zero;
		// Zero sizeDelta and offsets make the rectangle match its anchors exactly.
		subtitlesRectTransform.sizeDelta = Vector2.zero;
		subtitlesRectTransform.offsetMax = Vector2.zero;
		subtitlesRectTransform.offsetMin = Vector2.zero;
		subtitleText =  subtitles.GetComponentInChildren<Text>();
		InitSubtitles();
	}

	public void InitSubtitles()
	{
		if(displaySubtitles)
		{
			// The key is the sprite name minus the language suffix, so with language en a sprite
			// named intro_en looks up intro.
			string spriteText = spriteRenderer.sprite.name.Replace ("_" + Localization.language, string.Empty );
        var subtitle = "";
        char speaker;
        TextUtils.GetLocalizationData (spriteText, out subtitle, out speaker);

        // An unchanged key counts as no subtitle, and the object is destroyed; otherwise the
        // text's parent box is sized to the text height plus 26.
        if (subtitle == spriteText)
            Destroy(subtitles);
        else {
            subtitleText.text = subtitle;
            subtitleText.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, subtitleText.preferredHeight + 26);
        }
		}
	}
	
	public void DestroySubtitles()
	{
		if(displaySubtitles)
		Destroy (subtitles);
	}
}
}
