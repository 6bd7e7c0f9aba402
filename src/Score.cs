using UnityEngine;
using TMPro;

public class Score : MonoBehaviour
{
    public int PlayerScore { get; private set; }

    [SerializeField] TextMeshProUGUI scoreText;

    private void Awake()
    {
        // There is a single persistent instance: a duplicate in a newly loaded scene destroys
        // itself, so points carry over.
        if (FindObjectsOfType(GetType()).Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }

    }

    // Start is called before the first frame update
    private void Start()
    {
        PlayerScore = 0;
    }

    // Update is called once per frame
    void Update()
    {
        scoreText.text = PlayerScore.ToString();
    }

    public void ResetScore()
    {
        // Resets by destroying the persistent object rather than by zeroing PlayerScore.
        Destroy(gameObject);
    }

    public void AddScore(int Bonus)
    {
        PlayerScore += Bonus;
    }
}
