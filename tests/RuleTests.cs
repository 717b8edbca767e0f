/*
 * Runs xunit tests that load scenes, drive clicks, frames and waits through the GameTest helpers,
 * and check one rule per part: row moves, move buttons, level completion, phone input, audio and
 * dialogue. Progress is read back from PlayerPrefs with a -1 default, so -1 means no completion
 * was stored.
 */
using TMPro;
using UnityEngine;
using Xunit;
using static Player;
using Object = UnityEngine.Object;

/// <summary>
/// The rules and error paths that the jobs rest on, grouped by part.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void GameManagerAllowsAMoveOnlyForARowWithBricksAwayFromTheEdge()
    {
        Load("Level_1");
        GameManager game = GameManager.instance;
        // In Level_1, row 3 can move in neither direction, and only the left move of row 1 with an
        // offset of -4 is allowed among these cases.
        Assert.False(game.CanMoveLeft(3, -4) || game.CanMoveRight(3, 4));
        Assert.True(game.CanMoveLeft(1, -4));
        Assert.False(game.CanMoveRight(1, 4));
        Assert.False(game.CanMoveRight(1, -4));
        Assert.False(game.CanMoveLeft(2, 4));
        // Setting isMoving makes CanMoveLeft refuse the same move it allowed above.
        game.isMoving = true;
        Assert.False(game.CanMoveLeft(1, -4));
    }

    [Fact]
    public void MoveButtonsStayBetweenMinRowAndMaxRow()
    {
        Load("Level_1");
        Transform left = GameObject.Find("Left").transform;
        // Pointing at rows 7 and -3, past the ends, leaves the button at heights 4 and 0.
        Mouse(7);
        Assert.Equal(4f, left.position.y);
        Mouse(-3);
        Assert.Equal(0f, left.position.y);
    }

    [Fact]
    public void MarkLevelAsCompletedNeedsALevelSceneAndEachCompletionHasItsDefault()
    {
        Load("MainScreen");
        IntroductionCompletion intro = new GameObject("Completion").AddComponent<IntroductionCompletion>();
        // MainScreen holds no level number, so the call logs a parse failure and stores nothing.
        string output = Output(intro.MarkLevelAsCompleted);
        Assert.Contains("Failed to parse level number from scene name: MainScreen", output);
        Assert.Equal(-1, PlayerPrefs.GetInt("HighestLevelCompleted", -1));

        Load("Level_0");
        new GameObject("Level Completion").AddComponent<LevelCompletion>().MarkLevelAsCompleted();
        Assert.Equal(-1, PlayerPrefs.GetInt("HighestLevelCompleted", -1));
        // In Level_0 only IntroductionCompletion records a level, storing 0.
        Object.FindObjectOfType<IntroductionCompletion>().MarkLevelAsCompleted();
        Assert.Equal(0, PlayerPrefs.GetInt("HighestLevelCompleted", -1));
    }

    [Fact]
    public void PhoneNumberValidatorRestoresMissingSeparators()
    {
        TMP_InputValidator validator = new TMP_PhoneNumberValidator();
        // Typing after "(123" inserts ") ", and typing after the exchange inserts "-".
        Assert.Equal("(123) 4", Scenes.Type(validator, "(123", '4'));
        Assert.Equal("(123) 456-7", Scenes.Type(validator, "(123) 456", '7'));
    }

    [Fact]
    public void AudioManagerKeepsTheSameClipAndStoresAClipWhileMuted()
    {
        Load("MainScreen");
        AudioManager manager = AudioManager.instance;
        AudioSource music = manager.GetComponent<AudioSource>();
        Wait(0.5f);
        manager.PlayMusic(Scenes.menuTrack, 0.075f);
        // Requesting the clip already playing keeps its position, so time stays past 0.4 after the
        // 0.5 s wait.
        Assert.True(music.time > 0.4f);
        manager.ToggleSound();
        // While muted, PlayMusic stores the clip that GetPlayingClip reports, but the source stays
        // stopped.
        manager.PlayMusic(Scenes.levelTrack, 0.075f);
        Assert.Equal(Scenes.levelTrack, manager.GetPlayingClip());
        Assert.False(music.isPlaying);
    }

    [Fact]
    public void LevelDialogueIsShownOncePerScene()
    {
        Load("Level_2");
        DialogueManager dialogue = Object.FindObjectOfType<DialogueManager>();
        WaitFor(() => dialogue.nextButton.activeSelf);
        Frame(KeyCode.Mouse0);
        // After the dialogue has been clicked through once, loading the scene again skips it and
        // shows the game canvas with the level track.
        Load("Level_2");
        dialogue = Object.FindObjectOfType<DialogueManager>();
        Assert.False(dialogue.dialogueCanvas.activeSelf);
        Assert.True(dialogue.gameCanvas.activeSelf);
        Assert.Equal(Scenes.levelTrack, AudioManager.instance.GetPlayingClip());
    }
}
