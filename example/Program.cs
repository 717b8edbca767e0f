/*
 * Plays one scripted run of the game and prints what happens. Main registers the scene builders,
 * loads MainScreen, then runs Introduction, Level1 and Level2 in order, clicks Quit and ends with
 * Samples. Every step goes through Player's helpers, which advance Host by single 1/60 s frames or
 * by spans of time. Each phase looks up the live scene's objects by name or type and ends with
 * WaitFor on the next scene's name, so the next phase's lookups see the new scene. WaitFor throws
 * after 6000 frames if a scene never arrives.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using static Player;

/// <summary>
/// The start: plays one run through the game frame by frame, giving the mouse, clicks, keys and
/// physics messages as a player and the physics engine would, and prints what the player sees and
/// hears.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Load is called with names that Register has already put into Host.scenes, so Register
        // has to run first.
        Scenes.Register();
        Host.Load("MainScreen");
        // A frame runs before the cursor is read, because Cursor.texture stays unset until
        // something calls SetCursor.
        Frame();
        Say($"Cursor: a {Cursor.texture.width}x{Cursor.texture.height} texture, hotspot ({Cursor.hotspot.x}, {Cursor.hotspot.y})");
        // SavedLevel gives "none" while nothing has been saved.
        Say("Saved level: " + SavedLevel());
        SayMusic();
        Click("Sound");
        Say("Sound button shows " + Find<Image>("Sound").sprite.name);
        SayMusic();
        // The half-second wait sits between the two Sound clicks, so the music time printed after
        // the second click can be compared with the time after the first.
        Wait(0.5f);
        Click("Sound");
        Say("Sound button shows " + Find<Image>("Sound").sprite.name);
        SayMusic();
        Click("Start");
        Wait(0.5f);
        // The alpha is sampled half a second after Start, partway through the fade and before the
        // scene changes.
        Say($"Fading to black: alpha {Find<Image>("Black Fade").color.a:0.00}");
        WaitFor(() => Scene() == "Level_0");

        // Each phase leaves the game on the scene that the next phase expects, so the order of
        // these calls matters.
        Introduction();
        Level1();
        Level2();

        Click("Quit");
        Say("Run ended: " + Host.quit);

        Samples();
    }

    private static void Introduction()
    {
        // Looked up once after the scene change; the same manager serves every entry of Level_0.
        IntroductionDialogueManager intro = Object.FindObjectOfType<IntroductionDialogueManager>();
        Frame();
        Wait(0.2f);
        Say("Typing: " + intro.dialogueText.text);
        // The first print catches the text partway through typing; this waits until the colour
        // markup appears and prints again.
        WaitFor(() => intro.dialogueText.text.Contains("<color"));
        Say("Typing: " + intro.dialogueText.text);
        WaitFor(() => intro.nextDialogueButton.gameObject.activeSelf);
        SayEntry(intro);
        // KeyCode.Mouse0 counts as a left click for that one frame only.
        Frame(KeyCode.Mouse0);
        Say("Click; hear: " + Hear());
        WaitFor(() => intro.replyOptionsCanvas.activeSelf);
        SayEntry(intro);
        Frame(KeyCode.Mouse0);
        // The click while the reply options show is expected to leave the text unchanged, so the
        // same text is printed again.
        Say("Click while the reply options show: still \"" + intro.dialogueText.text + "\"");
        // Option 2 is tried before option 1, so the run shows whether it closes the reply options.
        Frame(KeyCode.None, intro.option2Button);
        Say("Option 2: still \"" + intro.dialogueText.text + "\", options shown: " + intro.replyOptionsCanvas.activeSelf);
        Frame(KeyCode.None, intro.option1Button);
        Say("Option 1: options shown: " + intro.replyOptionsCanvas.activeSelf + "; hear: " + Hear());
        WaitFor(() => intro.nextDialogueButton.gameObject.activeSelf);
        SayEntry(intro);
        Wait(0.5f);
        Frame(KeyCode.None, intro.nextDialogueButton);
        // The saved level is read right after the last entry's Next button, before the scene
        // changes.
        Say("Next button; saved level: " + SavedLevel() + "; hear: " + Hear());
        WaitFor(() => Scene() == "Level_1");
    }

    private static void Level1()
    {
        TextMeshProUGUI title = Object.FindObjectOfType<LevelManager>().levelTitle;
        DialogueManager dialogue = Object.FindObjectOfType<DialogueManager>();
        Frame();
        Say($"Title \"{title.text}\" at alpha {title.color.a:0.00}; hear: {Hear()}");
        // Row 7 is above the highest brick row (4). With the camera at y = 2 and 108 pixels per
        // unit, row 0 puts the mouse at screen y 540 - 2 × 108 = 324.
        foreach (int row in new[] { 3, 1, 7, 0 })
        {
            SayButtons(row);
        }
        Frame(KeyCode.None, Find<Button>("Left"));
        Say("Left clicked; hear: " + Hear());
        Wait(0.3f);
        // Row(0) prints the x positions of bricks whose y is exactly 0, so the effect of each
        // click shows in the list.
        Say("Row 0 bricks at x = " + Row(0));
        // Both move buttons are clicked in the same frame to see which sound and which movement
        // win.
        Frame(KeyCode.None, Find<Button>("Left"), Find<Button>("Right"));
        Say("Left and right clicked in one frame; hear: " + Hear());
        Wait(0.3f);
        Say("Row 0 bricks at x = " + Row(0));
        Say($"Title held at alpha {title.color.a:0.00}");
        WaitFor(() => dialogue.dialogueCanvas.activeSelf);
        Say($"Dialogue shown, game canvas shown: {dialogue.gameCanvas.activeSelf}; hear: {Hear()}");
        // Waits until the Next button has faded fully in before reading the dialogue text.
        WaitFor(() => dialogue.nextButton.GetComponent<Image>().color.a >= 1f);
        Say($"Dialogue: \"{dialogue.dialogueText.text}\"; title fading at alpha {title.color.a:0.00}");
        Frame(KeyCode.Mouse0);
        Say($"Click: dialogue shown: {dialogue.dialogueCanvas.activeSelf}, game canvas shown: {dialogue.gameCanvas.activeSelf}; title again at alpha {title.color.a:0.00}, shown: {title.gameObject.activeSelf}; hear: {Hear()}");
        Wait(5.5f);
        Say("Title shown: " + title.gameObject.activeSelf);

        GameObject lava = GameObject.Find("Lava");
        // Particles are found by the names the builder gives them, Water 0 to Water 94.
        GameObject[] water = Enumerable.Range(0, Scenes.waterParticles).Select(i => GameObject.Find("Water " + i)).ToArray();
        // Host.Trigger and Host.Touch deliver physics messages in place of a physics engine. Each
        // pair below passes true and later false, which the printed labels read as entering and
        // leaving.
        Host.Trigger(lava, water[0], true);
        Wait(2.1f);
        SayParticle(water[0], "after 2.1 s in the lava");
        Wait(0.5f);
        SayParticle(water[0], "0.5 s later");
        Host.Trigger(lava, water[1], true);
        Wait(1f);
        Host.Trigger(lava, water[1], false);
        Wait(1.5f);
        SayParticle(water[1], "after leaving the lava at 1 s");
        // Particle 0 has been in the lava since the start of this section. Particle 2 touches it
        // for 0.1 s and particle 3 for a single frame, so the two results can be compared.
        Host.Touch(water[0], water[2], true);
        Wait(0.1f);
        SayParticle(water[2], "after touching gas for 0.1 s");
        Host.Touch(water[0], water[3], true);
        Frame();
        Host.Touch(water[0], water[3], false);
        Wait(0.1f);
        SayParticle(water[3], "after touching gas for one frame");

        WaterMill mill = Object.FindObjectOfType<WaterMill>();
        LevelCompletion completion = Object.FindObjectOfType<LevelCompletion>();
        // Starts at particle 4 because particles 0 to 3 were used above. Stops at the last
        // particle or as soon as the level reports completion.
        for (int i = 4; i < water.Length && !completion.levelCompleted; i++)
        {
            Host.Trigger(mill.gameObject, water[i], true);
            Frame();
            // Prints only the first three particles (i = 4 to 6, counted as 1 to 3) and the
            // particle that completes the level, which keeps the output short.
            if (i < 7 || completion.levelCompleted)
            {
                Say($"Water into the mill: {i - 3} particles, speed {mill.rotationSpeed:0.0}, particle gone: {water[i] == null}");
            }
        }
        Say($"Level complete; saved level {SavedLevel()}; hear: {Hear()}");
        Wait(0.2f);
        Say("Win text shown: " + completion.winText.activeInHierarchy);
        Wait(1.5f);
        Say($"\"{completion.continueText.text}\" at alpha {completion.continueText.color.a:0.00}");
        // Space stands in for any key, which the continue text asks for.
        Frame(KeyCode.Space);
        WaitFor(() => Scene() == "Level_2");
    }

    private static void Level2()
    {
        DialogueManager dialogue = Object.FindObjectOfType<DialogueManager>();
        MenuController menu = Object.FindObjectOfType<MenuController>();
        Frame();
        Say($"Dialogue shown at the start: {dialogue.dialogueCanvas.activeSelf}; hear: {Hear()}");
        // Here nextButton is a GameObject, so the wait checks activeSelf rather than the image's
        // alpha.
        WaitFor(() => dialogue.nextButton.activeSelf);
        Frame(KeyCode.Mouse0);
        Say("Dialogue ended; hear: " + Hear());
        Frame(KeyCode.Escape);
        Say("Escape: menu shown: " + menu.menuPanel.activeSelf);
        Frame(KeyCode.Escape);
        Say("Escape: menu shown: " + menu.menuPanel.activeSelf);
        Frame(KeyCode.None, Find<Button>("Reset"));
        Say("Reset; hear: " + Hear());
        // The old manager compares equal to null once the reset has replaced the scene. The
        // manager is then found again, because the old reference no longer points to the live one.
        WaitFor(() => dialogue == null);
        Frame();
        dialogue = Object.FindObjectOfType<DialogueManager>();
        Say($"Level_2 from its start: dialogue shown again: {dialogue.dialogueCanvas.activeSelf}; hear: {Hear()}");
        SayMusic();
        // The Main Screen button sits on the menu panel, so Escape shows the panel before the
        // click finds the button.
        Frame(KeyCode.Escape);
        Click("Main Screen");
        WaitFor(() => Scene() == "MainScreen");
        Frame();
        Say("Saved level: " + SavedLevel() + "; hear: " + Hear());
    }

    private static void Samples()
    {
        // Host.Reset runs before the sample scene loads, after the game run is over.
        Host.Reset();
        Host.Load("DropdownSample");
        Frame();
        Click("Submit");
        Say(Find<TextMeshProUGUI>("Text").text);
        // The dropdowns' values are set directly rather than through their lists, and Submit is
        // clicked again to print the new choice.
        Find<TMP_Dropdown>("Dropdown").value = 2;
        Find<TMP_Dropdown>("Dropdown With Placeholder").value = 1;
        Click("Submit");
        Say(Find<TextMeshProUGUI>("Text").text);

        TMP_InputValidator validator = new TMP_PhoneNumberValidator();
        string text = "";
        // The text is carried from one character to the next, so each validation sees everything
        // accepted so far.
        foreach (char ch in "555123x4567")
        {
            text = Scenes.Type(validator, text, ch);
            Say($"Typed '{ch}': \"{text}\"");
        }
    }

    private static void SayButtons(int row)
    {
        Mouse(row);
        Say($"Mouse on row {row}: buttons on row {Find<Button>("Left").transform.position.y}, " +
            $"left {(Find<Button>("Left").interactable ? "on" : "off")}, right {(Find<Button>("Right").interactable ? "on" : "off")}");
    }

    private static string SavedLevel()
    {
        // The default is -1 so that a saved level 0 can be told apart from no saved level.
        int level = PlayerPrefs.GetInt("HighestLevelCompleted", -1);
        return level < 0 ? "none" : level.ToString();
    }

    private static string Row(int row)
    {
        // Compares the y position with the row exactly, which works because bricks start on
        // whole-number positions.
        return string.Join(", ", GameManager.instance.bricks.Where(b => b.transform.position.y == row).Select(b => b.transform.position.x.ToString("0.##")));
    }

    // What plays through the speakers
    private static string Hear()
    {
        string[] playing = Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToArray();
        // A listener volume of 0 reports muted even when sources are playing.
        return AudioListener.volume == 0f ? "nothing (muted)" : playing.Length == 0 ? "nothing" : string.Join(", ", playing);
    }

    private static void SayMusic()
    {
        AudioSource music = AudioManager.instance.GetComponent<AudioSource>();
        // A paused source keeps its time while a stopped one goes back to 0, so time > 0 on a
        // source that is not playing means paused.
        string state = music.isPlaying ? "playing" : music.time > 0f ? "paused" : "stopped";
        Say($"Music: {music.clip?.name ?? "none"} {state} at {music.time:0.00} s, listener volume {AudioListener.volume}");
    }

    private static void SayEntry(IntroductionDialogueManager intro)
    {
        TextMeshProUGUI text = intro.dialogueText;
        Image picture = intro.characterImage;
        // The picture counts as black when its red channel is 0.
        string shown = !picture.enabled ? "hidden" : picture.color.r == 0f ? "shown black" : "shown";
        // The text counts as grey when its red channel is below 1.
        Say($"Text: \"{text.text}\" ({text.fontStyle}, {(text.color.r < 1f ? "grey" : "white")}); picture {shown}; hear: {Hear()}");
    }

    private static void SayParticle(GameObject particle, string when)
    {
        Rigidbody2D body = particle.GetComponent<Rigidbody2D>();
        Color color = particle.GetComponent<Renderer>().material.GetColor("_Color");
        bool gas = particle.GetComponent<WaterParticleBehaviour>().IsNegativeGravity;
        float speed = (float)Math.Sqrt(body.velocity.x * body.velocity.x + body.velocity.y * body.velocity.y);
        // Only the red channels are compared: 0.8 for gas and 0.2 for water.
        Say($"{particle.name} {when}: {(gas ? "gas" : "water")}, gravity {body.gravityScale}, speed {speed:0.00}, colour {(color.r == Scenes.gasColor.r ? "gas" : "water")}");
    }

    private static void Say(string line)
    {
        Console.WriteLine(line);
    }
}
