using UnityEngine;
using UnityEngine.UI;

public class Matchmaking : MonoBehaviour
{
    public GameObject search;
    public GameObject searching;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Search and Cancel toggle the two panels so exactly one is shown.
    /// </summary>
    public void Search()
    {
        search.SetActive(false);
        searching.SetActive(true);
    }

    public void Cancel()
    {
        search.SetActive(true);
        searching.SetActive(false);
    }
}
