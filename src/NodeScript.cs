/*
 * A stage node: SetLock swaps the sprite and hides or shows the label and slot, SetPearl shows
 * that many pearl icons, and Touch loads the scene named after this object when it is unlocked.
 * renderImage is fetched in Awake, so SetLock works only after Awake has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class NodeScript : MonoBehaviour {
	public Sprite lockNode;
	public Sprite unlockNode;
	public Transform slot;
	public Transform[] pearl;
	public Text label;

	private Image renderImage;
	private int pearlCount;
	private bool bLock;

	void Awake(){
		renderImage = GetComponent<Image>();
	}
	
	/*------------------------*/
	public bool isLock(){ return bLock; }
	public void SetLock(bool _bLock){
		bLock = _bLock;
		if(bLock){
			renderImage.sprite = lockNode;
			label.gameObject.SetActive(false);
			slot.gameObject.SetActive(false);
		}else{
			renderImage.sprite = unlockNode;
			label.gameObject.SetActive(true);
			slot.gameObject.SetActive(true);
		}
	}
	public int GetPearl(){
		return pearlCount;
	}
	public void SetPearl(int count){
		// Counts above 3 are refused and the old value is kept; 3 itself is accepted. A zero or
		// negative count is stored and hides every icon.
		if(count > 3){
			Debug.LogWarning("SetPearl - must be less than 3");
			return;
		}
		pearlCount = count;
		for(int i=0;i<pearl.Length;i++){
			if(i < count){
				pearl[i].gameObject.SetActive(true);
			}else{
				pearl[i].gameObject.SetActive(false);
			}
		}
	}
	/*------------------------*/
	public void Touch(){
		if(!isLock()){
			// The camera x and a zeroed retry count are written and flushed before LoadLevel
			// begins the scene change.
			CryptoPlayerPrefs.SetFloat("worldX", Camera.main.transform.position.x);
			CryptoPlayerPrefs.SetInt("retryCount", 0);
			CryptoPlayerPrefs.Save();

			FadeInOut.GetInstance().LoadLevel(transform.name);
		}else{
			Debug.Log("Locked Stage : "+transform.name);
		}
	}
}
