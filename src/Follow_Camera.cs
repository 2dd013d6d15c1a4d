/*
 * Keeps the camera above and behind Target at a height of vogan plus vogan2. With no Target, it
 * zooms out to 50 and follows a random PlayerManager child.
 */
using UnityEngine;

public class Follow_Camera : UnityEngine.MonoBehaviour {
    public Transform Target;
    public Transform aListener;

    public float vogan = 4.5f;
    public float vogan2;
    private Transform PM;

    void Start()
    {
        PM = GameObject.Find("PlayerManager").transform;
        InvokeRepeating("setListener", 1, 1);
    }

    void Update() {

        if (Target == null)
        {
            try
            {
                ViewChange();
            } catch (System.Exception) {} 
            return;
        }
        // With vogan 4.5 and vogan2 0, the camera sits 4.5 up and 3.375 behind on z.
        transform.position = new Vector3(Target.position.x, vogan + vogan2, Target.position.z - (vogan + vogan2) * 0.75f);
    }

    void setListener()
    {
        aListener.localPosition = new Vector3(0, vogan * 0.07f, vogan * 1.2f);
    }

    public void ViewChange()
    {
        vogan = 50;
        Target = PM.GetChild(UnityEngine.Random.Range(0, PM.childCount));
    }
}
