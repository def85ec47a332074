using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The first row in the server list: joins the best server automatically.
/// </summary>
public class ServerMenuEntryAuto : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Select()
    {
        MenuLogic.instance.AutoPlay();
    }

    public void GoBack()
    {
    }
}
