/*
 * Title-screen handler whose GameStart loads the scene at build index 1.
 */
using UnityEngine;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

public class Title : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    public void GameStart()
    {
        SceneManager.LoadScene(1);
    }
}
