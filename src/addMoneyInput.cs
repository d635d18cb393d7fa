/*
 * Debug keys: Delete wipes every saved PlayerPrefs value, and Insert adds coinAddCount to the
 * saved coin total, which counts from 0 if unset.
 */
using UnityEngine;

public class addMoneyInput : MonoBehaviour
{
    public string coinName = "coin";
    public int coinAddCount = 1000;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Delete))
        {
            PlayerPrefs.DeleteAll();
        }
        else if (Input.GetKeyDown(KeyCode.Insert))
        {
            PlayerPrefs.SetInt(coinName,PlayerPrefs.GetInt(coinName)+coinAddCount);
        }
    }
}
