/*
 * Hides its own GameObject when Close is called or Escape, the Android back key, is pressed.
 */
using UnityEngine;

public class reviewPanel : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Close();
        }
    }

    public void Close()
    {
        this.transform.gameObject.SetActive(false);
    }
}
