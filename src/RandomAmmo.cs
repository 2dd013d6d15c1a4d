/*
 * Offers one random ammo pack for gold. On wake it rolls one of six options, showing that option's
 * sprite and ammo count. A click stores the rolled type and amount in PlayerPrefs, deducts the
 * price and hides the offer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class RandomAmmo : MonoBehaviour {
    Image wi;
    public Sprite[] w = new Sprite[5];
    Text wt;

    int WeaponType = 1;
    int WeaponAmmo = 10 + 1000;
    int WeaponGold = 5;

	private void Awake() {
        wi = GetComponent<Image>();
        wt = transform.GetChild(0).GetComponent<Text>();
        ran();
    }

    public void ran() {
        // Integer Random.Range excludes its upper bound, so k runs from 0 to 5, and 5 falls to the
        // final else branch.
        int k = Random.Range(0, 6);
        wi.sprite = w[k];
        if(k == 0) {
            WeaponType = 3;
            WeaponAmmo = Random.Range(20, 30) + 1010;
        } else if(k == 1) {
            WeaponType = 6;
            WeaponAmmo = Random.Range(80, 200) + 1010;
        } else if(k == 2) {
            WeaponType = 7;
            WeaponAmmo = Random.Range(10, 20) + 1010;
        } else if(k == 3) {
            WeaponType = 9;
            WeaponAmmo = Random.Range(30, 60) + 1010;
        } else if(k == 4) {
            WeaponType = 10;
            WeaponAmmo = Random.Range(15, 30) + 1010;
        } else {
            WeaponType = 11;
            WeaponAmmo = Random.Range(20, 50) + 1010;
        }
        StringBuilder sb = new StringBuilder();
        sb.Append("x");
        // The stored amount carries a 1010 offset that is removed only for display, so k = 0
        // rolling 25 stores 1035 and shows x25.
        sb.Append(WeaponAmmo - 1010);
        wt.text = sb.ToString();

    }

    public void OnClicked () {
        if (PlayerPrefs.GetInt("Gold", 0) >= WeaponGold) { // 골드 중 하나를 구매하기 충분한 금액이  있다면
            PlayerPrefs.SetInt("TAT", WeaponType);
            PlayerPrefs.SetInt("TAA", WeaponAmmo);
            PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold", 0) - WeaponGold);
            PlayerPrefs.Save();
            SoundManager.SM.PlayAudio(SoundManager.SM.Ammo, 1f);
            // Deactivating the object ends this offer after a single purchase.
            gameObject.SetActive(false);
        } else { // 골드가 부족할 때
            ViewManager.VM.AlretText("Need more Gold");
        }
    }
}
