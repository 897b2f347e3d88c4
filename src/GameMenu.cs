using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The end-of-run menu panel: hidden until GameManager.ShowMenu shows it, it holds the run's score
/// and the best score across runs, kept in PlayerPrefs.
/// </summary>
public class GameMenu : MonoBehaviour {
    public static GameMenu _instance;
    public GameObject heightText;
    public GameObject bestText;

    void Awake()
    {
        _instance = this;
        gameObject.SetActive(false);
    }

    public void UpdateHeight(int height)
    {
        int bestHeight = Mathf.Max(PlayerPrefs.GetInt("bestHeight", 0), height);
        PlayerPrefs.SetInt("bestHeight", bestHeight);
        heightText.GetComponent<Text>().text = string.Empty + height;
        bestText.GetComponent<Text>().text = string.Empty + bestHeight;
    }
}
