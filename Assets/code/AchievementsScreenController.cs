using UnityEngine;

public class AchievementsScreenController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        AchievementsController.Instance.ShowAchievements();
    }

    // Update is called once per frame
    void Update()
    {
        // Back button: to the scene that opened this one
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace))
        {
            // Falls back to GamePlay when no BackScene is stored; screens that open this one set
            // it first.
            Application.LoadLevel(PreviewLabs.PlayerPrefs.GetString("BackScene", "GamePlay"));
        }
    }
}
