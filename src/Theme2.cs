/*
 * Shows lockImg or unlockImg on this object's Image according to the saved theme.open.2 flag, in
 * Awake and again whenever UpdateImage is called, as StageController.UnlockOK does.
 */
using UnityEngine;
using UnityEngine.UI;

public class Theme2 : MonoBehaviour 
{
	public Sprite lockImg;
	public Sprite unlockImg;
	
	Image uiImage;
	
	void Awake()
	{
		uiImage = GetComponent<Image>();
		
		bool unlock = CryptoPlayerPrefs.GetInt("theme.open.2",0) > 0;
		if(unlock)
		{
			uiImage.sprite = unlockImg;
		}
		else
		{
			uiImage.sprite = lockImg;
		}
	}
	
	public void UpdateImage()
	{
		bool unlock = CryptoPlayerPrefs.GetInt("theme.open.2",0) > 0;
		if(unlock)
		{
			uiImage.sprite = unlockImg;
		}
		else
		{
			uiImage.sprite = lockImg;
		}
	}
}
