/*
 * Gives a character a body texture from Resources/Skin and shows one accessory object from item.
 * AI characters pick both at random in Start. Setting applies the given skin and item and destroys
 * the other accessories. RandomSkin and RandomItem each cost 10 gold, store their pick in
 * PlayerPrefs and apply it. The material m is created from shader and assigned to Base before any
 * texture is set.
 */
using UnityEngine;

public class SkinManager : MonoBehaviour
{
	public Shader shader;
	public SkinnedMeshRenderer Base;
	public Material m;
	public bool ai;

	public GameObject[] item=new GameObject[21];

	// Use this for initialization
	void Start ()
	{
		if (ai)
		{
			m =new Material(shader);
			// The integer Random.Range excludes its upper bound, so skins run from 1 to 161.
			m.SetTexture("_MainTex",Resources.Load("Skin/" + Random.Range(1,162)) as Texture);
			for(int i=0;i<item.Length;i++)
			{
				item[i].SetActive(false);
			}
			// Indices run from 0 to 19, so a random pick never shows item 20.
			item[Random.Range(0,20)].SetActive(true);	
			Base.material =m;
		}
	}
	
	public void Setting(int skin,int it)
	{
		if(m==null){
		m =new Material(shader);
		Base.material =m;}
		m.SetTexture("_MainTex",Resources.Load("Skin/" + skin) as Texture);
		for(int i=0;i<item.Length;i++)
		{
			if(it!=i)
			Destroy(item[i].gameObject);
		}
		item[it].SetActive(true);
	}

	public void RandomSkin()
	{
		// With less than 10 gold only the alert is shown, and nothing is spent or changed.
		if(PlayerPrefs.GetInt("Gold",0)<10)
		{
			ViewManager.VM.AlretText("Need more Gold");
		}
		else{
		GameManager.GM.setGold(PlayerPrefs.GetInt("Gold",0)-10);
		SoundManager.SM.PlayAudio(SoundManager.SM.Change, 1f);
		if(m==null){
		m =new Material(shader);
		Base.material =m;}
		int skin = Random.Range(1,162);	
			PlayerPrefs.SetInt("Base",skin);
		m.SetTexture("_MainTex",Resources.Load("Skin/" + skin) as Texture);}
	}	

	public void RandomItem()
	{
		if(PlayerPrefs.GetInt("Gold",0)<10)
		{
			ViewManager.VM.AlretText("Need more Gold");
		}
		else{
		GameManager.GM.setGold(PlayerPrefs.GetInt("Gold",0)-10);
		SoundManager.SM.PlayAudio(SoundManager.SM.Change, 1f);
		if(m==null){
		m =new Material(shader);
		Base.material =m;}
		int it = Random.Range(0,20);
			PlayerPrefs.SetInt("Item",it);

		for(int i=0;i<item.Length;i++)
		{
			item[i].SetActive(false);
		}
		item[it].SetActive(true);}
	}
}
