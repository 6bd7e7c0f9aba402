/*
 * Scene controls for UI and game flow: GameOver makes the Player die, waits three seconds, then
 * loads scene 2; LoadGame destroys the Score object before loading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Level : MonoBehaviour
{
    public void LoadScene(int Index)
    {
        SceneManager.LoadScene(Index);
    }
    public void LoadGame(int Index)
    {
        FindObjectOfType<Score>().ResetScore();
        SceneManager.LoadScene(Index);
    }
    public void Quit()
    {
        Application.Quit();
    }
    

    public void GameOver()
    {
        StartCoroutine(Death());
    }

    IEnumerator Death ()
    {
        FindObjectOfType<Player>().Die();
        yield return new WaitForSeconds(3f);
        SceneManager.LoadScene(2);
    }

}
