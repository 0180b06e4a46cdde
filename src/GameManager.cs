/*
 * Runs one round in three stages, a countdown, a timed play phase and an end screen, and keeps
 * both players' scores. NewGame resets the scores and clock, disables the listed gameplay
 * components and starts GameCounter. GameCounter shows 3, 2 and 1 two seconds apart, then switches
 * to Playing and enables the components one second later. Update shrinks the countdown text, runs
 * the clock and names the leader once time is up. Pressing R reloads scene 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class GameManager : MonoBehaviour
{

    public enum GameStates { CountDown, Playing, EndGame };

    public TextMeshProUGUI number;
    public TextMeshProUGUI timeText;
    public TextMeshProUGUI scoreCar;
    public TextMeshProUGUI scoreMan;

    private float t;
    private float timeBetweenCounts = 2f;
    public float totalGameTime = 90f;
    public Behaviour[] compo;

    private GameStates gameState;

    int scoreManValue = 0;
    int scoreCarValue = 0;
    private float currentTime;

    void Start()
    {
        NewGame();

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            Restart();
        }

        switch (gameState)
        {
            case GameStates.CountDown:
                // t climbs from 0 to 1 over timeBetweenCounts and GameCounter resets it for each
                // number, so each digit's font shrinks from 180 to 0 over two seconds.
                t += Time.deltaTime / timeBetweenCounts;
                number.fontSize = Mathf.Lerp(180f, 0f, t);

                break;

            case GameStates.Playing:

                currentTime -= Time.deltaTime;
                // The rounded seconds show as minutes and seconds, so 90 shows as "01:30".
                timeText.text = System.TimeSpan.FromSeconds(System.Math.Max(0, System.Math.Round(currentTime))).ToString(@"mm\:ss");
                if (currentTime <= 0f)
                {
                    gameState = GameStates.EndGame;
                }

                break;

            case GameStates.EndGame:
                number.fontSize = 80f;
                // A tie goes to the second name, because the car needs a strictly higher score.
                number.text = "The Winner is " + (scoreCarValue > scoreManValue ? "Fixes" : "Brikses") + "\n Press R to restart";

                break;
        }

    }

    private void Restart()
    {
        SceneManager.LoadScene(1);
    }

    private void NewGame()
    {
        scoreCarValue = 0;
        scoreManValue = 0;
        currentTime = totalGameTime;

        SetScoreCar(0);
        SetScoreMan(0);

        foreach (var comp in compo)
        {
            comp.enabled = false;
        }

        timeBetweenCounts = 2f;
        gameState = GameStates.CountDown;
        t = 0f;
        StartCoroutine(GameCounter());

    }

    private IEnumerator GameCounter()
    {
        t = 0f;
        number.text = "3";

        yield return new WaitForSeconds(timeBetweenCounts);

        t = 0f;
        number.text = "2";

        yield return new WaitForSeconds(timeBetweenCounts);

        t = 0f;
        number.text = "1";

        yield return new WaitForSeconds(timeBetweenCounts);

        t = 0f;
        number.text = "GOO!";

        timeBetweenCounts = 1f;
        gameState = GameStates.Playing;

        yield return new WaitForSeconds(timeBetweenCounts);

        foreach (var comp in compo)
        {
            comp.enabled = true;
        }
    }

    public void SetScoreCar(int value)
    {
        // Once the clock reaches zero, points are ignored and the final score stays fixed. NewGame
        // sets the clock before calling this with 0, so the zeroed score is still drawn.
        if(currentTime <= 0f)
        {
            return;
        }

        scoreCarValue += value;
        scoreCar.text = scoreCarValue.ToString("0000");

    }

    public void SetScoreMan(int value)
    {
        if (currentTime <= 0f)
        {
            return;
        }

        scoreManValue += value;
        scoreMan.text = scoreManValue.ToString("0000");

    }
}
