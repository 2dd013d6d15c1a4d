/*
 * Applies the saved skin texture and item to a character preview, and rerolls them on a click.
 * Start loads Skin/<Base> (default 36) into a new material and shows only the SM.item entry at the
 * saved Item index (default 20).
 */
using UnityEngine;

public class model : MonoBehaviour {
    public SkinManager SM;
	// Use this for initialization
	void Start () {
        SM.m = new Material(SM.shader);
        SM.m.SetTexture("_MainTex", Resources.Load("Skin/" + PlayerPrefs.GetInt("Base", 36)) as Texture);

        for(int i=0;i<SM.item.Length;i++)
        {
            SM.item[i].SetActive(false);
        }
        SM.item[PlayerPrefs.GetInt("Item", 20)].SetActive(true);

        SM.Base.material = SM.m;
	}

    void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // A click on an Item-tagged collider calls RandomItem, and one on a Skin-tagged
            // collider calls RandomSkin.
            if(Physics.Raycast(ray, out hit))
            {
                if(hit.transform.CompareTag("Item"))
                {
                    SM.RandomItem();
                }
                else if (hit.transform.CompareTag("Skin"))
                {
                    SM.RandomSkin();
                }
            }
        }
    }
}
