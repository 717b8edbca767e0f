/*
 * Builds each game scene in code. Register stores one builder per scene name in Host.scenes,
 * wrapped so that it prints a banner and then builds when the scene is loaded. Every builder
 * creates GameObjects through Make and Add, sets the scripts' fields and adds button listeners,
 * standing in for what the editor would save. The static clips, sprites, colours and brick
 * positions are shared by every load of every scene. Within a builder, the order of Add calls sets
 * the order in which objects are created; BuildLevel relies on this to create the dialogue manager
 * before the music controller.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds each scene in code from the game's classes, wired as the editor would have saved it, and
/// hands it to the host's scene loading. Art and audio are blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Created once per run, so every scene load reuses the same clip objects.
    /// </summary>
    public static readonly AudioClip menuTrack = new AudioClip("Menu theme", 60f);
    public static readonly AudioClip levelTrack = new AudioClip("Level theme", 90f);
    public static readonly AudioClip dialogueTrack = new AudioClip("Dialogue theme", 45f);
    public static readonly AudioClip introductionTrack = new AudioClip("Introduction theme", 60f);
    public static readonly Sprite soundOn = new Sprite("Sound on icon");
    public static readonly Sprite soundOff = new Sprite("Sound off icon");
    public static readonly Sprite elder = new Sprite("Elder");
    /// <summary>
    /// The red channels (0.2 here, 0.8 for gas) differ, which Program relies on to tell a
    /// particle's colour apart.
    /// </summary>
    public static readonly Color waterColor = new Color(0.2f, 0.5f, 1f, 1f);
    public static readonly Color gasColor = new Color(0.8f, 0.8f, 0.8f, 0.5f);

    // Bricks on whole-number positions; rows 0 to 4, columns -3 to 3
    public static readonly Vector3[] bricks =
    {
        new Vector3(-1f, 0f, 0f), new Vector3(0f, 0f, 0f), new Vector3(1f, 0f, 0f),
        new Vector3(2f, 1f, 0f), new Vector3(3f, 1f, 0f),
        new Vector3(-3f, 2f, 0f),
        new Vector3(0f, 4f, 0f)
    };

    /// <summary>
    /// Program uses particles 0 to 3 for the lava and gas checks and pours the rest into the mill,
    /// so the level needs enough of them to finish.
    /// </summary>
    public const int waterParticles = 95;

    public static void Register()
    {
        AddScene("MainScreen", BuildMainScreen);
        AddScene("Level_0", BuildIntroduction);
        // Level_1 and Level_2 share one builder and differ only in the number and the dialogue
        // text.
        AddScene("Level_1", () => BuildLevel(1, "Slide the rows; bring the water to the mill!"));
        AddScene("Level_2", () => BuildLevel(2, "Lava turns water to gas. Gas rises!"));
        AddScene("DropdownSample", BuildDropdownSample);
    }

    // Does an input field's part for one typed character: the validator changes the text or
    // refuses the character
    public static string Type(TMP_InputValidator validator, string text, char ch)
    {
        // The caret is placed at the end, as if the character were typed after the existing text;
        // the validator may move it, but only the text is returned.
        int caret = text.Length;
        validator.Validate(ref text, ref caret, ch);
        return text;
    }

    private static void AddScene(string name, Action build)
    {
        // A second registration under the same name replaces the first. Building is deferred until
        // the host runs this action.
        Host.scenes[name] = () =>
        {
            Console.WriteLine("== Scene loaded: " + name);
            build();
        };
    }

    private static void BuildMainScreen()
    {
        Add<AudioManager>("Audio Manager");
        Music(menuTrack);
        GameObject canvas = Make("Canvas", null);
        SoundButton(canvas);
        ChangeScene changeScene = SceneChanger();
        MakeButton("Start", canvas, changeScene.LoadNextLevel);
        Button quit = MakeButton("Quit", canvas);
        quit.onClick.AddListener(quit.gameObject.AddComponent<QuitButton>().QuitGame);
        Add<CustomCursor>("Cursor").cursorTexture = new Texture2D(33, 33);
        Add<PlayerPrefsReset>("Prefs Reset");
    }

    private static void BuildIntroduction()
    {
        Add<AudioManager>("Audio Manager");
        // Only the introduction gets an EventSystem.
        Add<EventSystem>("EventSystem");
        IntroductionDialogueManager intro = Add<IntroductionDialogueManager>("Introduction");
        intro.changeScene = SceneChanger();
        intro.introCompletion = Add<IntroductionCompletion>("Introduction Completion");
        intro.dialogueCanvas = Make("Dialogue Canvas", null);
        intro.characterImage = Add<Image>("Character", intro.dialogueCanvas);
        GameObject text = Make("Dialogue Text", intro.dialogueCanvas, typeof(RectTransform), typeof(TextMeshProUGUI));
        intro.dialogueText = text.GetComponent<TextMeshProUGUI>();
        intro.dialogueTextRectTransform = (RectTransform)text.transform;
        intro.nextDialogueButton = MakeButton("Next", intro.dialogueCanvas, intro.NextDialogue);
        // The Next button and the reply options start hidden and appear only when the dialogue
        // shows them.
        intro.nextDialogueButton.gameObject.SetActive(false);
        intro.replyOptionsCanvas = Make("Reply Options", intro.dialogueCanvas);
        intro.option1Button = MakeButton("Option 1", intro.replyOptionsCanvas, intro.Option1Selected);
        intro.option2Button = MakeButton("Option 2", intro.replyOptionsCanvas, intro.Option2Selected);
        intro.replyOptionsCanvas.SetActive(false);
        intro.dialogueMusic = Add<AudioSource>("Dialogue Music");
        // Passing null as the parent makes the sound a root object, not a child of the manager.
        intro.nextDialogueSFX = Sound("Next", 0.2f, null);
        // Three entries: the narrator line starts the introduction music, the elder's question
        // offers replies, and the last line turns the picture black and stops the music.
        intro.dialogueEntries = new List<IntroductionDialogueManager.DialogueEntry>
        {
            new IntroductionDialogueManager.DialogueEntry
            {
                text = "Long ago, a curse dried the valley.", useNarratorFont = true,
                startMusic = true, dialogueMusicClip = introductionTrack
            },
            new IntroductionDialogueManager.DialogueEntry { text = "Will you help us?", characterPicture = elder, hasReplyOptions = true },
            new IntroductionDialogueManager.DialogueEntry
            {
                text = "Then go. The mill waits!", characterPicture = elder, setPictureToBlack = true, stopMusic = true
            }
        };
    }

    private static void BuildLevel(int number, string dialogueText)
    {
        GameObject mainCamera = Make("Main Camera", null, typeof(Camera));
        // The tag lets Camera.main find this camera.
        mainCamera.tag = "MainCamera";
        // With the default orthographic size 5, y = 2 puts the middle of the screen between brick
        // rows 0 and 4.
        mainCamera.transform.position = new Vector3(0f, 2f, -10f);
        Add<AudioManager>("Audio Manager");

        GameObject bricksParent = Make("Bricks", null);
        foreach (Vector3 position in bricks)
        {
            // Bricks are children of one parent, which GameManager and both move buttons receive.
            Make("Brick", bricksParent).transform.position = position;
        }
        Add<GameManager>("Game Manager").bricksParent = bricksParent;
        ChangeScene changeScene = SceneChanger();

        // The dialogue manager comes before the music controller, so it starts first
        DialogueManager dialogue = Add<DialogueManager>("Dialogue Manager");
        // The event is created here because no saved scene supplies it, and a null UnityEvent
        // could not take listeners.
        dialogue.OnDialogueEnd = new UnityEvent();
        dialogue.fullText = dialogueText;
        dialogue.dialogueMusic = dialogueTrack;
        dialogue.dialogueCanvas = Make("Dialogue Canvas", null);
        dialogue.dialogueText = Add<TextMeshProUGUI>("Dialogue Text", dialogue.dialogueCanvas);
        // The dialogue manager holds the Next button as a GameObject, not as a Button.
        dialogue.nextButton = MakeButton("Next", dialogue.dialogueCanvas).gameObject;
        dialogue.gameCanvas = Make("Game Canvas", null);
        dialogue.musicController = Music(levelTrack);

        MoveButtonSound moveSound = Add<MoveButtonSound>("Move Sounds");
        // Two sounds for a valid move and one for a blocked move, all children of the Move Sounds
        // object.
        moveSound.validMovementSounds = new[] { Sound("Slide 1", 0.3f, moveSound.gameObject), Sound("Slide 2", 0.3f, moveSound.gameObject) };
        moveSound.invalidMovementSound = Sound("Blocked", 0.3f, moveSound.gameObject);
        foreach (bool isLeft in new[] { true, false })
        {
            Button button = MakeButton(isLeft ? "Left" : "Right", dialogue.gameCanvas);
            // The buttons start at x = -4 and x = 4 on row 0. Program reads their y after moving
            // the mouse.
            button.transform.position = new Vector3(isLeft ? -4f : 4f, 0f, 0f);
            MoveBricksButton move = button.gameObject.AddComponent<MoveBricksButton>();
            move.isLeftButton = isLeft;
            move.moveSpeed = 5f;
            move.bricksParent = bricksParent;
            move.moveButtonSound = moveSound;
            move.dialogueManager = dialogue;
            button.onClick.AddListener(move.OnButtonClick);
        }
        SoundButton(dialogue.gameCanvas);
        Button reset = MakeButton("Reset", dialogue.gameCanvas);
        ResetButtonSound resetButtonSound = reset.gameObject.AddComponent<ResetButtonSound>();
        resetButtonSound.moveButtonSound = Sound("Button", 0.1f, reset.gameObject);
        ResetLevel resetLevel = reset.gameObject.AddComponent<ResetLevel>();
        resetLevel.resetSound = Sound("Reset", 0.8f, reset.gameObject);
        // The button sound listener is added before the reset listener, so on a click it runs
        // first.
        reset.onClick.AddListener(resetButtonSound.Play);
        reset.onClick.AddListener(resetLevel.Reset);

        LevelManager levelManager = Add<LevelManager>("Level Manager");
        // The title gets a canvas of its own, apart from the dialogue and game canvases, so each
        // can be shown or hidden separately.
        levelManager.levelTitle = Add<TextMeshProUGUI>("Level Title", Make("Title Canvas", null));
        levelManager.levelTitle.text = "Level " + number;
        levelManager.dialogueManager = dialogue;

        LevelCompletion completion = Add<LevelCompletion>("Level Completion");
        completion.completionSound = Sound("Level complete", 2f, completion.gameObject);
        completion.completionCanvas = Make("Completion Canvas", null);
        TextMeshProUGUI winText = Add<TextMeshProUGUI>("Win Text", completion.completionCanvas);
        winText.text = "Level complete!";
        completion.winText = winText.gameObject;
        completion.continueText = Add<TextMeshProUGUI>("Continue Text", completion.completionCanvas);
        completion.continueText.text = "Press any key to continue";
        completion.changeScene = changeScene;
        // The mill and the lava carry a Collider2D so they can take the trigger messages that
        // Program sends.
        Make("Water Mill", null, typeof(Collider2D), typeof(WaterMill)).GetComponent<WaterMill>().levelCompletion = completion;
        Make("Lava", null, typeof(Collider2D), typeof(LavaBrick));
        GameObject water = Make("Water", null);
        for (int i = 0; i < waterParticles; i++)
        {
            GameObject particle = Make("Water " + i, water, typeof(Rigidbody2D), typeof(Renderer), typeof(Collider2D), typeof(WaterParticleBehaviour));
            // Every particle gets the WaterParticle tag.
            particle.tag = "WaterParticle";
            particle.GetComponent<WaterParticleBehaviour>().waterColor = waterColor;
            particle.GetComponent<WaterParticleBehaviour>().gasColor = gasColor;
            // The starting colour is set on the material, because without it GetColor would give
            // white.
            particle.GetComponent<Renderer>().material.SetColor("_Color", waterColor);
        }

        MenuController menu = Add<MenuController>("Menu");
        menu.menuPanel = Make("Menu Panel", null);
        // The Main Screen button is a child of the menu panel.
        MakeButton("Main Screen", menu.menuPanel, changeScene.LoadMainScreen);
    }

    private static void BuildDropdownSample()
    {
        DropdownSample sample = Add<DropdownSample>("Dropdown Sample");
        // These fields are private, so they are set by reflection.
        SetSerialized(sample, "text", Add<TextMeshProUGUI>("Text"));
        SetSerialized(sample, "dropdownWithoutPlaceholder", Add<TMP_Dropdown>("Dropdown"));
        TMP_Dropdown withPlaceholder = Add<TMP_Dropdown>("Dropdown With Placeholder");
        // Only the dropdown with a placeholder starts at -1; the other keeps its default value.
        withPlaceholder.value = -1;
        SetSerialized(sample, "dropdownWithPlaceholder", withPlaceholder);
        MakeButton("Submit", null, sample.OnButtonClick);
    }

    private static void SoundButton(GameObject canvas)
    {
        Button button = MakeButton("Sound", canvas);
        SoundButtonController controller = button.gameObject.AddComponent<SoundButtonController>();
        controller.soundOnSprite = soundOn;
        controller.soundOffSprite = soundOff;
        controller.soundButton = button;
        button.onClick.AddListener(controller.ToggleSound);
    }

    // The scene's own source plays on awake until the controller stops it
    private static MusicController Music(AudioClip track)
    {
        MusicController music = Add<MusicController>("Music");
        music.sceneMusic = music.gameObject.AddComponent<AudioSource>();
        music.sceneMusic.clip = track;
        music.sceneMusic.loop = true;
        // The source starts at build time with the loop on, so music plays as soon as the scene
        // exists.
        music.sceneMusic.Play();
        return music;
    }

    private static ChangeScene SceneChanger()
    {
        ChangeScene changeScene = Add<ChangeScene>("Scene Changer");
        changeScene.blackFade = Add<Image>("Black Fade", changeScene.gameObject);
        // Fully transparent black, so the fade starts invisible.
        changeScene.blackFade.color = new Color(0f, 0f, 0f, 0f);
        changeScene.nextLevelAudioClip = Sound("Next level", 0.5f, changeScene.gameObject);
        changeScene.mainScreenAudioClip = Sound("Main screen", 0.5f, changeScene.gameObject);
        return changeScene;
    }

    private static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        GameObject gameObject = new GameObject(name, components);
        if (parent != null)
        {
            // Without a parent the object stays at the root of the scene.
            gameObject.transform.parent = parent.transform;
        }
        return gameObject;
    }

    private static T Add<T>(string name, GameObject parent = null) where T : Component
    {
        return Make(name, parent, typeof(T)).GetComponent<T>();
    }

    private static AudioSource Sound(string name, float length, GameObject parent)
    {
        AudioSource source = Add<AudioSource>(name, parent);
        // The clip takes the object's name and gets the given length in seconds.
        source.clip = new AudioClip(name, length);
        return source;
    }

    private static Button MakeButton(string name, GameObject parent, params UnityAction[] onClick)
    {
        Button button = Make(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        // Listeners are added in the order given; with no actions the button gets none.
        Array.ForEach(onClick, button.onClick.AddListener);
        return button;
    }

    // What Unity's serializer does for a [SerializeField] private field
    private static void SetSerialized(object target, string field, object value)
    {
        // If the name does not match a private instance field, GetField returns null and SetValue
        // throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
