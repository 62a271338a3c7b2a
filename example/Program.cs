// The start does the engine's part: builds the scene, runs 60 frames a second and feeds the commands typed.
using System;
using System.Globalization;
using TalroDor.BottleFlip;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Replaced on every BuildScene, reloads included, so commands and the printed state reach the
    /// manager of the current scene.
    /// </summary>
    static GameManager game;

    public static void Main()
    {
        // Fixes '.' as the decimal mark for float.Parse of command arguments and for the F2 output
        // that the tests match.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Set before any load so that Util.ReloadLevel, through SceneManager.LoadScene, rebuilds a
        // fresh scene here.
        SceneManager.loader = BuildScene;
        BuildScene(0);
        // Starting from an empty line prints the initial state before any input, and the loop ends
        // when ReadLine returns null at the end of input.
        for (string line = ""; line != null; line = Console.ReadLine())
        {
            Play(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            Console.WriteLine((game.MenuStart.activeSelf ? "start menu: " : "game: ") + game.textPoint.text.Replace('\n', ' '));
        }
    }

    static void BuildScene(int buildIndex)
    {
        var bottle = new GameObject();
        game = bottle.AddComponent<GameManager>();
        game.m_rig = bottle.AddComponent<Rigidbody2D>();
        bottle.AddComponent<AudioSource>();
        game.MenuStart = new GameObject();
        game.MenuGame = new GameObject();
        game.textPoint = new GameObject().AddComponent<Text>();
        game.bounce = new AudioClip { name = "bounce" };
        game.success = new AudioClip { name = "success" };
        game.fail = new AudioClip { name = "fail" };
        // Sent only after every field is wired, since nothing else calls Awake.
        bottle.SendMessage("Awake");
    }

    // Frames: 36 for the 0.5 s before the game starts, a swipe's flight, 126 up to 2 s after a landing.
    static void Play(string[] words)
    {
        switch (words.Length > 0 ? words[0] : "")
        {
            case "start":
                game.OnClickedStart();
                Frames(36);
                break;
            case "swipe":
                for (int i = 1; i <= 2; i++)
                {
                    // Arguments are fractions of screen height, so 0.25 becomes 480 of the stub's
                    // 1920 pixels.
                    Input.mousePosition = new Vector3 { y = float.Parse(words[i]) * Screen.height };
                    Input.buttonDown = i == 1;
                    Input.buttonUp = i == 2;
                    Frames(1);
                }
                Input.buttonUp = false;
                // Flight time up and back down is 2·v/g seconds, so at 60 frames a second that is
                // 120·v/g frames.
                Frames((int)(120 * game.m_rig.velocity.y / -Physics2D.gravity.y));
                Console.WriteLine($"velocity {game.m_rig.velocity.y:F2}, spin {game.m_rig.angularVelocity:F2}");
                break;
            case "land":
                game.m_rig.transform.eulerAngles = new Vector3 { z = float.Parse(words[1]) };
                // Zero velocity makes the stub's IsTouchingLayers report the bottle as resting
                // before the collision message arrives.
                game.m_rig.velocity = Vector2.zero;
                game.m_rig.angularVelocity = 0f;
                game.m_rig.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D());
                Frames(126);
                break;
            case "back":
                game.OnClickeBack();
                break;
        }
    }

    static void Frames(int count)
    {
        for (int frame = 0; frame < count; frame++)
        {
            Time.time += 1f / 60f;
            game.RunFrame();
        }
    }
}
