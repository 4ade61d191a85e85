/*
 * Loads the scene named by sceneName on a left mouse click while clickAnywhere is set; otherwise a
 * UI button must call FromButton to load it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ClickScene : MonoBehaviour
{
    [SerializeField] public string sceneName;
    [SerializeField] public bool clickAnywhere = false;

    // Update is called once per frame
    void Update()
    {
        if (clickAnywhere && UnityEngine.Input.GetMouseButtonDown(0)) {
            SceneManager.LoadScene(sceneName);
        }
    }

    public void FromButton() {
        if (!clickAnywhere) {
            SceneManager.LoadScene(sceneName);
        }
    }
}
