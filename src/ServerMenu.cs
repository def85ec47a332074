using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ServerMenu : MonoBehaviour
{

    // Start is called before the first frame update

    public GameObject Content;
    void Start()
    {
        StartCoroutine(Load());
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Content appears one second after Start; WaitForSeconds uses scaled time, so a timeScale of
    /// zero keeps it hidden.
    /// </summary>
    IEnumerator Load()
    {
        yield return new WaitForSeconds(1f);
        
        Content.SetActive(true);
      
    }
}
