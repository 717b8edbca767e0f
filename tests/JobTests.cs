using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Player;
using Object = UnityEngine.Object;

/// <summary>
/// One test a job of shared/JOBS.md, each from its start in the example's scenes.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void StartGameFadesThenLoadsTheNextLevel()
    {
        Load("MainScreen");
        Click("Start");
        Image fade = Find<Image>("Black Fade");
        Wait(0.5f);
        Assert.InRange(fade.color.a, 0.4f, 0.6f);
        Wait(1.3f);
        Assert.True(fade.color.a > 0.95f);
        Assert.Equal("MainScreen", Scene());
        Wait(0.3f);
        Assert.Equal("Level_0", Scene());
        Object.FindObjectOfType<ChangeScene>().LoadMainScreen();
        Wait(2.1f);
        Assert.Equal("MainScreen", Scene());
    }

    [Fact]
    public void MainScreenWipesProgress()
    {
        PlayerPrefs.SetInt("HighestLevelCompleted", 2);
        PlayerPrefs.SetInt("Level_1", 1);
        Load("MainScreen");
        Assert.Equal(-1, PlayerPrefs.GetInt("HighestLevelCompleted", -1));
        Assert.Equal(-1, PlayerPrefs.GetInt("Level_1", -1));
    }

    [Fact]
    public void IntroductionTypesItsEntriesThenLoadsLevel1()
    {
        Load("Level_0");
        IntroductionDialogueManager intro = Object.FindObjectOfType<IntroductionDialogueManager>();
        TextMeshProUGUI text = intro.dialogueText;
        List<(float time, string text)> typed = new List<(float, string)> { (Time.time, text.text) };
        WaitFor(() =>
        {
            if (typed[typed.Count - 1].text != text.text)
            {
                typed.Add((Time.time, text.text));
            }
            return intro.nextDialogueButton.gameObject.activeSelf;
        });
        Assert.Equal("Long ago, a <color=#800020>curse</color> dried the valley.", text.text);
        for (int i = 1; i < typed.Count; i++)
        {
            // A character at a time, a colour tag whole
            string added = typed[i].text.Substring(typed[i - 1].text.Length);
            Assert.StartsWith(typed[i - 1].text, typed[i].text);
            Assert.True(added.Length == 1 || (added.StartsWith("<") && added.EndsWith(">")), added);
        }
        float Pause(string shown) => typed[typed.FindIndex(t => t.text == shown) + 1].time - typed.First(t => t.text == shown).time;
        Assert.InRange(Pause("Lo"), 0.04f, 0.1f);
        Assert.InRange(Pause("Long ago,"), 0.19f, 0.25f);
        Assert.Equal(FontStyles.Italic, text.fontStyle);
        Assert.Equal(Color.grey, text.color);
        Assert.False(intro.characterImage.enabled);
        Assert.True(intro.dialogueMusic.isPlaying);

        Frame(KeyCode.Mouse0);
        Assert.True(intro.nextDialogueSFX.isPlaying);
        WaitFor(() => intro.replyOptionsCanvas.activeSelf);
        Assert.Equal(FontStyles.Normal, text.fontStyle);
        Assert.Equal(Color.white, text.color);
        Assert.True(intro.characterImage.enabled);
        Assert.Equal(Color.white, intro.characterImage.color);
        Frame(KeyCode.Mouse0);
        Frame(KeyCode.None, intro.option2Button);
        Assert.Equal("Will you help us?", text.text);
        Frame(KeyCode.None, intro.option1Button);
        Assert.False(intro.replyOptionsCanvas.activeSelf);

        WaitFor(() => intro.nextDialogueButton.gameObject.activeSelf);
        Assert.Equal(new Color(0f, 0f, 0f, 1f), intro.characterImage.color);
        Assert.False(intro.dialogueMusic.isPlaying);
        Frame(KeyCode.None, intro.nextDialogueButton);
        Assert.Equal(0, PlayerPrefs.GetInt("HighestLevelCompleted", -1));
        WaitFor(() => Scene() == "Level_1");
    }

    [Fact]
    public void CompletionSavesOnlyAHigherLevel()
    {
        Load("Level_1");
        LevelCompletion completion = Object.FindObjectOfType<LevelCompletion>();
        completion.MarkLevelAsCompleted();
        Assert.Equal(1, PlayerPrefs.GetInt("HighestLevelCompleted"));
        PlayerPrefs.SetInt("HighestLevelCompleted", 2);
        completion.MarkLevelAsCompleted();
        Assert.Equal(2, PlayerPrefs.GetInt("HighestLevelCompleted"));
    }

    [Fact]
    public void ClickSlidesTheRowAndBlocksOtherMovesUntilItArrives()
    {
        Load("Level_1");
        Button left = Find<Button>("Left");
        Button right = Find<Button>("Right");
        MoveButtonSound sound = Object.FindObjectOfType<MoveButtonSound>();
        Mouse(0);
        Assert.Equal(0f, left.transform.position.y);
        Assert.True(left.interactable && right.interactable);
        Frame(KeyCode.None, left, right);
        Assert.Equal(new[] { -1.083f, -0.083f, 0.917f }, Row(0));
        Assert.Contains(sound.validMovementSounds, s => s.isPlaying);
        Assert.True(sound.invalidMovementSound.isPlaying);
        Frame();
        Assert.False(left.interactable || right.interactable);
        Wait(0.3f);
        Assert.Equal(new[] { -2f, -1f, 0f }, Row(0));
        Assert.True(left.interactable && right.interactable);
    }

    [Fact]
    public void Level1DialogueStartsAfterTheFirstClickThenHandsBack()
    {
        Load("Level_1");
        DialogueManager dialogue = Object.FindObjectOfType<DialogueManager>();
        bool ended = false;
        dialogue.OnDialogueEnd.AddListener(() => ended = true);
        Mouse(0);
        Click("Left");
        Wait(0.88f);
        Click("Left");
        Wait(0.08f);
        Assert.False(dialogue.dialogueCanvas.activeSelf);
        Wait(0.05f);
        Assert.True(dialogue.dialogueCanvas.activeSelf);
        Assert.False(dialogue.gameCanvas.activeSelf);
        Assert.True(GameManager.instance.isMoving);
        Assert.Equal(Scenes.dialogueTrack, AudioManager.instance.GetPlayingClip());
        Image next = dialogue.nextButton.GetComponent<Image>();
        WaitFor(() => next.color.a >= 1f);
        Assert.Equal(dialogue.fullText, dialogue.dialogueText.text);
        Frame(KeyCode.Mouse0);
        Assert.True(dialogue.gameCanvas.activeSelf && ended);
        Assert.False(dialogue.dialogueCanvas.activeSelf || GameManager.instance.isMoving);
        Assert.Equal(Scenes.levelTrack, AudioManager.instance.GetPlayingClip());
        Assert.Equal(1, PlayerPrefs.GetInt("Level_1"));
    }

    [Fact]
    public void LevelTitleHoldsFadesAndComesBackWhenTheDialogueEnds()
    {
        Load("Level_2");
        TextMeshProUGUI title = Object.FindObjectOfType<LevelManager>().levelTitle;
        Assert.Equal(1f, title.color.a);
        Wait(0.95f);
        Assert.Equal(1f, title.color.a);
        Wait(2.05f);
        Assert.InRange(title.color.a, 0.45f, 0.55f);
        Wait(2.1f);
        Assert.False(title.gameObject.activeSelf);
        Frame(KeyCode.Mouse0);
        Assert.Equal(1f, title.color.a);
        Assert.True(title.gameObject.activeSelf);
    }

    [Fact]
    public void OneMusicPlayerCarriesTheTracksAcrossScenes()
    {
        Load("MainScreen");
        AudioSource music = AudioManager.instance.GetComponent<AudioSource>();
        Assert.False(Object.FindObjectOfType<MusicController>().sceneMusic.isPlaying);
        Assert.Equal(Scenes.menuTrack, music.clip);
        Assert.True(music.isPlaying);
        Load("Level_1");
        Assert.Single(Object.FindObjectsOfType<AudioManager>());
        Assert.Equal(Scenes.levelTrack, music.clip);
        Wait(1f);
        Load("Level_1");
        Assert.True(music.time > 1f);
        Load("Level_2");
        Wait(0.5f);
        Assert.Equal(Scenes.dialogueTrack, music.clip);
        WaitFor(() => Object.FindObjectOfType<DialogueManager>().nextButton.activeSelf);
        Frame(KeyCode.Mouse0);
        Assert.Equal(Scenes.levelTrack, music.clip);
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void SoundButtonMutesAndResumesTheMusic()
    {
        Load("MainScreen");
        Image icon = Find<Image>("Sound");
        AudioSource music = AudioManager.instance.GetComponent<AudioSource>();
        Assert.Equal(Scenes.soundOn, icon.sprite);
        Wait(0.5f);
        Click("Sound");
        float position = music.time;
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(music.isPlaying);
        Assert.Equal(Scenes.soundOff, icon.sprite);
        Wait(1f);
        Click("Sound");
        Assert.Equal(1f, AudioListener.volume);
        Assert.True(music.isPlaying);
        Assert.Equal(Scenes.soundOn, icon.sprite);
        Assert.InRange(music.time, position, position + 0.02f);

        // Muted while a new track comes in: unmuting starts it
        Click("Sound");
        Load("Level_2");
        WaitFor(() => Object.FindObjectOfType<DialogueManager>().nextButton.activeSelf);
        Frame(KeyCode.Mouse0);
        Assert.Equal(Scenes.levelTrack, music.clip);
        Click("Sound");
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void MillCountsWaterAndCompletesOnceAtTheThreshold()
    {
        Load("Level_1");
        WaterMill mill = Object.FindObjectOfType<WaterMill>();
        LevelCompletion completion = Object.FindObjectOfType<LevelCompletion>();
        float angle = mill.transform.eulerAngles.z;
        Frame();
        Assert.True(mill.transform.eulerAngles.z < angle);
        for (int i = 0; i < 90; i++)
        {
            Assert.False(completion.levelCompleted);
            GameObject particle = GameObject.Find("Water " + i);
            Host.Trigger(mill.gameObject, particle, true);
            Frame();
            Assert.True(particle == null);
            if (i == 1)
            {
                Assert.Equal(9.3f, mill.rotationSpeed, 3);
            }
        }
        Assert.True(completion.levelCompleted);
        Wait(0.1f);
        Host.Trigger(mill.gameObject, GameObject.Find("Water 90"), true);
        Frame();
        Assert.True(completion.completionSound.time > 0.05f);
    }

    [Fact]
    public void CompletionShowsItsTextsThenWaitsForAKey()
    {
        Load("Level_1");
        LevelCompletion completion = Object.FindObjectOfType<LevelCompletion>();
        completion.TriggerCompletion();
        Assert.Equal(1, PlayerPrefs.GetInt("HighestLevelCompleted"));
        Assert.True(completion.completionSound.isPlaying);
        Wait(0.15f);
        Assert.False(completion.winText.activeInHierarchy);
        Wait(0.1f);
        Assert.True(completion.winText.activeInHierarchy);
        Assert.False(completion.continueText.enabled);
        Wait(1f);
        Assert.True(completion.continueText.enabled);
        Assert.InRange(completion.continueText.color.a, 0.01f, 0.5f);
        Wait(2f);
        Assert.Equal("Level_1", Scene());
        Frame(KeyCode.Space);
        Wait(2.1f);
        Assert.Equal("Level_2", Scene());
    }

    [Fact]
    public void LavaTurnsWaterThatStaysToGas()
    {
        Load("Level_1");
        GameObject lava = GameObject.Find("Lava");
        WaterParticleBehaviour stays = Particle(0);
        WaterParticleBehaviour leaves = Particle(1);
        Host.Trigger(lava, stays.gameObject, true);
        Host.Trigger(lava, leaves.gameObject, true);
        Wait(1f);
        Host.Trigger(lava, leaves.gameObject, false);
        Wait(0.9f);
        Assert.False(stays.IsNegativeGravity);
        Wait(0.2f);
        Assert.True(stays.IsNegativeGravity);
        Assert.False(leaves.IsNegativeGravity);
    }

    [Fact]
    public void GasSpreadsToWaterThatKeepsTouchingIt()
    {
        Load("Level_1");
        WaterParticleBehaviour gas = Particle(0);
        WaterParticleBehaviour touching = Particle(1);
        WaterParticleBehaviour parting = Particle(2);
        gas.ApplyNegativeGravity();
        Host.Touch(gas.gameObject, touching.gameObject, true);
        Host.Touch(gas.gameObject, parting.gameObject, true);
        Wait(0.03f);
        Host.Touch(gas.gameObject, parting.gameObject, false);
        Assert.False(touching.IsNegativeGravity);
        Wait(0.04f);
        Assert.True(touching.IsNegativeGravity);
        Rigidbody2D body = touching.GetComponent<Rigidbody2D>();
        Assert.Equal(-0.2f, body.gravityScale);
        Assert.Equal(touching.explosionForce, Math.Sqrt(body.velocity.x * body.velocity.x + body.velocity.y * body.velocity.y), 3);
        Assert.Equal(Scenes.gasColor, touching.GetComponent<Renderer>().material.GetColor("_Color"));
        Wait(0.5f);
        Assert.Equal(Vector2.zero, body.velocity);
        Assert.False(parting.IsNegativeGravity);
    }

    [Fact]
    public void EscapeShowsAndHidesThePauseMenu()
    {
        Load("Level_1");
        GameObject panel = Object.FindObjectOfType<MenuController>().menuPanel;
        Assert.False(panel.activeSelf);
        Frame(KeyCode.Escape);
        Assert.True(panel.activeSelf);
        Frame(KeyCode.Escape);
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void ResetReloadsTheLevelAfterItsSound()
    {
        Load("Level_1");
        GameManager before = GameManager.instance;
        before.bricks[0].transform.position = new Vector3(-2f, 0f, 0f);
        ResetLevel reset = Object.FindObjectOfType<ResetLevel>();
        Click("Reset");
        Assert.True(reset.resetSound.isPlaying);
        Assert.True(reset.GetComponent<ResetButtonSound>().moveButtonSound.isPlaying);
        Wait(0.75f);
        Assert.True(before == GameManager.instance);
        Wait(0.1f);
        Assert.False(before == GameManager.instance);
        Assert.Equal("Level_1", Scene());
        Assert.Equal(new[] { -1f, 0f, 1f }, Row(0));
    }

    [Fact]
    public void QuitEndsTheRun()
    {
        Load("MainScreen");
        string output = Output(() => Click("Quit"));
        Assert.True(Host.quit);
        Assert.Contains("Game has been quit", output);
    }

    [Fact]
    public void CursorBecomesTheTextureWithACentredHotspot()
    {
        Load("MainScreen");
        Assert.Same(Object.FindObjectOfType<CustomCursor>().cursorTexture, Cursor.texture);
        Assert.Equal(new Vector2(16f, 16f), Cursor.hotspot);
    }

    [Fact]
    public void DropdownSampleShowsTheValuesOrAnError()
    {
        Load("DropdownSample");
        TextMeshProUGUI text = Find<TextMeshProUGUI>("Text");
        Click("Submit");
        Assert.Equal("Error: Please make a selection", text.text);
        Find<TMP_Dropdown>("Dropdown").value = 2;
        Find<TMP_Dropdown>("Dropdown With Placeholder").value = 0;
        Click("Submit");
        Assert.Equal("Selected values:\n2 - 0", text.text);
    }

    [Fact]
    public void PhoneNumberIsFormattedAsItIsTyped()
    {
        TMP_InputValidator validator = new TMP_PhoneNumberValidator();
        string text = "";
        foreach (char ch in "555123x4567")
        {
            text = Scenes.Type(validator, text, ch);
        }
        Assert.Equal("(555) 123-4567", text);
        int caret = 4;
        string typed = "(555";
        Assert.Equal((char)0, validator.Validate(ref typed, ref caret, 'x'));
        Assert.Equal("(555", typed);
    }
}
