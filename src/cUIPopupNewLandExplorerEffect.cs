/*
 * Plays the land search effect. StartGpsSearchAnimation shows the GPS stage, then
 * StartMapEffectAnimation switches to the map stage and schedules its own close. SetMapTexture
 * shows the loaded maps or falls back to default sprites, and closing by any route invokes
 * clickCancel so the opener learns the effect is done.
 */
using UnityEngine;

public class cUIPopupNewLandExplorerEffect : PopupBase
{
	public GameObject GpsSearchParent;

	public UIPanel MapEffectParent;

	public UITexture[] MapTexture;

	public UISprite[] DefaultMapTexture;

	public GameObject CancelButton;

	public override void Awake()
	{
		// All other popups are cleared before this one initialises.
		PopupBase.ClearAllPopup();
		mbUseDarkBG = false;
		base.Awake();
	}

	public void StartGpsSearchAnimation()
	{
		GpsSearchParent.SetActive(true);
		MapEffectParent.gameObject.SetActive(false);
		CancelButton.SetActive(false);
		GetComponent<Animation>().Play("Popup_Plunder_Search_Gps");
	}

	public void StartMapEffectAnimation()
	{
		SoundSearchLandPlay();
		GpsSearchParent.SetActive(false);
		MapEffectParent.sortingOrder = 10;
		MapEffectParent.depth = 30;
		MapEffectParent.gameObject.SetActive(true);
		CancelButton.SetActive(false);
		AnimationClip clip = GetComponent<Animation>().GetClip("Popup_Plunder_Search_New");
		GetComponent<Animation>().Play("Popup_Plunder_Search_New");
		// Closes one second after the clip ends, and ClosePopup below then fires clickCancel.
		Invoke("ClosePopup", clip.length + 1f);
	}

	public void SetMapTexture(Texture2D[] map_texture)
	{
		// A null array shows the default sprites; otherwise map_texture needs at least as many
		// entries as MapTexture.
		LoadMapSuccess(map_texture != null);
		if (map_texture == null)
		{
			return;
		}
		for (int i = 0; i < MapTexture.Length; i++)
		{
			MapTexture[i].mainTexture = map_texture[i];
		}
	}

	public void LoadMapSuccess(bool is_success)
	{
		for (int i = 0; i < DefaultMapTexture.Length; i++)
		{
			DefaultMapTexture[i].gameObject.SetActive(!is_success);
		}
		for (int j = 0; j < MapTexture.Length; j++)
		{
			MapTexture[j].gameObject.SetActive(is_success);
		}
	}

	private void SoundSearchLandPlay()
	{
		ESoundManager.Instance.Play(2148, false);
	}

	private void SoundNarrationSearch1Play()
	{
		ESoundManager.Instance.Play(2172, false);
	}

	private void SoundNarrationSearch2Play()
	{
		ESoundManager.Instance.Play(2173, false);
	}

	public override void ClosePopup()
	{
		base.ClosePopup();
		if (clickCancel != null)
		{
			clickCancel();
		}
	}
}
