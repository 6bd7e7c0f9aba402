/*
 * Keeps only one such object across scene loads, destroying any newer duplicate in Awake.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameMusic : MonoBehaviour
{

    private void Awake()
    {
        if (FindObjectsOfType(GetType()).Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }

    }

}
