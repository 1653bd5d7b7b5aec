// Cut scenes, the ending and the credits: the "Credit" scene, the cinema bars of every room and the
// cut-scene objects of the rooms they belong to, each with the Animator controller whose states
// its script names.
using System.Linq;
using Goetia;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void InstallCutScenes()
    {
        Engine.SceneBuilders["Credit"] = Credit;
        Resources.RegisterPrefab("Prefabs/graphic/stuff/Violin", () => Stuff<PosessibleComponent>("Violin", Vector3.zero, null));
        Resources.RegisterPrefab("Prefabs/graphic/stuff/Saw", () => Stuff<PosessibleComponent>("Saw", Vector3.zero, null));
        // The priest's spirit that the priest scenes bring in; its animation moves the camera.
        Resources.RegisterPrefab("Prefabs/graphic/priest", () => Sprite("priest", null, Color.white).AddComponent<AnimatorTravellingComponent>().gameObject);
    }

    // The credits: each background is drawn, then wetted (animation events relayed by
    // DrawController), then the next; last the scrolling text, then back to the menu.
    static void Credit()
    {
        Camera(new Vector3(0f, 0f, -10f));
        Fader(null);
        // The credits' own music set.
        SoundManager(MusicSingleton.Ambiants.none).GetComponent<MusicSingleton>().idxSetMusics = 8;
        var credit = Obj("Credit").AddComponent<CreditController>();
        credit.blackTop = Sprite("blackTop", null, Color.black).GetComponent<SpriteRenderer>();
        credit.mainImage = Sprite("mainImage", null, Color.white).GetComponent<SpriteRenderer>();
        credit.backgroundImages = Enumerable.Range(1, 3).Select(i => Resources.Load<UnityEngine.Sprite>("Credit/credit0" + i)).ToArray();
        // A camera canvas: 1080 canvas units span the 10 world units of the view.
        var canvas = Obj("Canvas", null, typeof(RectTransform), typeof(Canvas)).transform;
        canvas.localScale = Vector3.one * (10f / 1080f);
        credit.texts = Enumerable.Range(1, 3).Select(i => Ui("text0" + i, canvas, typeof(Text))).ToArray();
        credit.scrollText = Ui("scrollText", canvas, typeof(Text));
        foreach (var t in credit.texts.Append(credit.scrollText)) t.SetActive(false);

        var draw = new RuntimeAnimatorController().AddState("idle", 1f, true).AddState("drawn", 1f, true);
        for (int i = 1; i <= credit.backgroundImages.Length; i++)
            draw.AddState("draw0" + i, 2f).AddTransition("idle", "draw0" + i, "0" + i).AddTransition("draw0" + i, "drawn").AddEvent("draw0" + i, 1f, "drawEnding");
        draw.AddTransition("Any State", "idle", "reset");
        var wet = new RuntimeAnimatorController().AddState("idle", 1f, true).AddState("wet", 1.5f).AddState("wetted", 1f, true)
            .AddTransition("idle", "wet", "go").AddTransition("wet", "wetted").AddEvent("wet", 1f, "wetEnding").AddTransition("Any State", "idle", "reset");
        credit.drawAnimator = Relay("draw", credit, draw);
        credit.wetAnimator = Relay("wet", credit, wet);
    }

    static Animator Relay(string name, CreditController credit, RuntimeAnimatorController controller)
    {
        var g = Obj(name, null, typeof(Animator), typeof(DrawController));
        g.GetComponent<DrawController>().creditController = credit;
        g.GetComponent<Animator>().runtimeAnimatorController = controller;
        return g.GetComponent<Animator>();
    }

    static partial void RoomCutScenes(string level)
    {
        // The cinema bars under the camera: "goIn" brings them in, its clearing takes them out.
        var bars = new RuntimeAnimatorController().AddState("out", 1f, true).AddState("in", 0.5f, true)
            .AddTransition("out", "in", "goIn").AddTransition("in", "out", "!goIn");
        var cam = UnityEngine.Camera.main.transform;
        foreach (var name in new[] { "blackDown", "blackUp" })
            Sprite(name, cam, Color.black).AddComponent<Animator>().runtimeAnimatorController = bars;

        if (level == "00_01_depart")
        {
            // The new game's intro: the ghost wakes and crosses the start, between the ground and the crossing.
            Sprite("background", null, Color.white);
            Sprite("00_01_depart_z5_cross", null, Color.white);
            CutScene<CutSceneDepComponent>("CutSceneIntro").animCutScene = Chain("Waiting", "intr1", "text1 okText1", "intr2",
                "text2 okText2", "intr3", "text3 okText3", "intr4", "text4 okText4", "intr5", "text5");
        }
        else if (level == "00_03_facade")
        {
            // A word before the house, off the way between the portals.
            var facade = CutScene<CutSceneFacadeEntrance>("00_03_facade_cutscene");
            Trigger(facade.gameObject, new Vector3(5f, 4f, 0f));
            facade.animCutScene = Chain("Text");
        }
        else if (level == "01_01_hall" || level == "02_01_foret")
        {
            // A zone's name, shown on the first visit.
            var zoneName = Ui("ZoneName", GameObject.Find("Canvas_UI").transform, typeof(Text)).GetComponent<Text>();
            zoneName.color = new Color(1f, 1f, 1f, 0f);
            if (level == "01_01_hall") CutScene<CutSceneHallComponent>("01_01_hall_title").animCutScene = Chain("Waiting");
            else Obj("02_01_foret_title", null, typeof(CutSceneTitleComponent));
            if (level != "01_01_hall") return;
            // Nothing carried goes up the stairs: the ghost is told to leave what it holds.
            Stuff<PosessibleComponent>("Candle", new Vector3(-5f, -3f, 0f), null);
            var stairs = CutScene<CutSceneHall2Component>("01_01_hall_stairs");
            Trigger(stairs.gameObject, new Vector3(5f, 0f, 0f));
            stairs.initPosition = new Vector3(3f, -2f, -4f);
            stairs.initPositionCam = new Vector3(0f, 0f, -10f);
            stairs.animCutScene = Chain("cutScene1", "Text1");
        }
        else if (level == "03_10_salon-musique")
        {
            // Carrying the violin, the ghost hears its son, then is taken where the violin leads.
            var violin = Stuff<PosessibleComponent>("Violin", new Vector3(-5f, -3f, 0f), null);
            var teleport = violin.AddComponent<TeleportPlayerWhenPosses>();
            teleport.levelToTp = "03_11_chambre-fils";
            teleport.enabled = false;
            var son = CutScene<CutSceneObjectSon>("03_10_salon-musique_son");
            son.objectSonName = violin.name;
            son.texts = new[] { "03_10_salon-musique_son1" };
            son.animCutScene = Chain("Text");
        }
        else if (level == "03_04_combles")
        {
            // The cat walks off once the ghost comes near (its animation calls the Spine, camera,
            // enigma and sound helpers), then sits and says why; bats fly up as the ghost passes.
            string e = level + "_E0";
            PlayerEnigma(e + 1, new Vector3(-5f, 0f, 0f));
            foreach (int i in new[] { 2, 3 }) Obj(e + i, null, typeof(EnigmaComponent));
            var scene = Obj(level + "_cat", null, typeof(Animator), typeof(AudioSource), typeof(MessageBoxComponent),
                typeof(SpineAnimatorCatAtticController), typeof(AnimatorTriggEnigma), typeof(AnimatorPlaySound));
            Obj("cat", scene.transform, typeof(SkeletonAnimation), typeof(SpineController));
            scene.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController().AddState("idle", 1f, true)
                .AddState("walk", 4f).AddState("sit", 1f, true).AddTransition("idle", "walk", "go").AddTransition("walk", "sit")
                .AddEvent("walk", 0.05f, "changeAnimation", "walk").AddEvent("walk", 0.05f, "startTraveling", 1)
                .AddEvent("walk", 0.5f, "triggEnigma").AddEvent("walk", 0.5f, "playSound", "cat_meow").AddEvent("sit", 0.1f, "changeAnimation", "sit");
            var cat = scene.GetComponent<SpineAnimatorCatAtticController>();
            cat.EnigmaNameGo = e + 1;
            cat.EnigmaToTriggerAtTheEnd = e + 2;
            cat.boolGoName = "go";
            cat.AnimatorLastState = "sit";
            cat.messageEnd = level + "_cat";
            cat.cutsceneName = scene.name;
            cat.cameraEndPosition = new Vector3(4f, 2f, -10f);
            scene.GetComponent<AnimatorTriggEnigma>().enigmaToTrigg = GameObject.Find(e + 3).GetComponent<EnigmaComponent>();
            scene.GetComponent<AnimatorPlaySound>().sourceObject = new[] { scene };

            var bats = Obj(level + "_bats", null, typeof(AnimTriggerComponent));
            Trigger(bats, new Vector3(5f, 0f, 0f));
            bats.GetComponent<AnimTriggerComponent>().triggerName = "fly";
            bats.GetComponent<AnimTriggerComponent>().endStateName = "Base Layer.flown"; // compared with the full path hash
            Obj("bat", bats.transform, typeof(Animator)).GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController()
                .AddState("hang", 1f, true).AddState("fly", 1f).AddState("flown", 1f, true).AddTransition("hang", "fly", "fly").AddTransition("fly", "flown");
        }
        else if (level == "03_07_chambre-chat")
        {
            // The cat's two parts, one enigma each: it comes down, then goes to sleep in its place.
            string e = level + "_E0";
            PlayerEnigma(e + 1, new Vector3(-5f, 0f, 0f));
            PlayerEnigma(e + 3, new Vector3(-5f, 4f, 0f));
            foreach (int i in new[] { 2, 4 }) Obj(e + i, null, typeof(EnigmaComponent));
            var scene = Obj(level + "_cat", null, typeof(Animator), typeof(SpineAnimatorCatFirstPartComponent), typeof(SpineAnimatorCatLastPartComponent));
            Obj("cat", scene.transform, typeof(SkeletonAnimation), typeof(MeshRenderer), typeof(SpineController));
            scene.GetComponent<SpineAnimatorCatLastPartComponent>().enabled = false;
            int part = 0;
            foreach (var cat in scene.GetComponents<SpineAnimatorCatFirstPartComponent>())
            {
                string walk = part == 0 ? "down" : "toBed";
                var controller = new RuntimeAnimatorController().AddState("wait", 1f, true).AddState(walk, 2f).AddState("end", 1f, true)
                    .AddTransition("wait", walk, "go").AddTransition(walk, "end").AddEvent(walk, 0.1f, "changeAnimation", walk);
                if (part == 0) scene.GetComponent<Animator>().runtimeAnimatorController = controller;
                else ((SpineAnimatorCatLastPartComponent)cat).controller = controller;
                cat.EnigmaNameGo = e + (2 * part + 1);
                cat.EnigmaToTriggerAtTheEnd = e + (2 * part + 2);
                cat.boolGoName = "go";
                cat.AnimatorLastState = "end";
                cat.cutsceneName = scene.name + ++part;
                cat.endAnim = "sleep";
                cat.endPosition = new Vector3(3f, 0f, 0f);
            }
        }
        else if (level == "02_04_jardin")
        {
            // Solving the garden's enigma shows the well, where it opens something, then comes back.
            PlayerEnigma("02_04_jardin_E01", new Vector3(-5f, 0f, 0f));
            var see = Obj("02_04_jardin_see", null, typeof(CutsceneSeeWhatsGoingOnComponent)).GetComponent<CutsceneSeeWhatsGoingOnComponent>();
            see.EnigmaName = "02_04_jardin_E01";
            see.EnigmaToActivate = "02_05_puits_E01";
            see.levelToSee = "02_05_puits";
            see.initialLevel = level;
        }
        else if (level == "02_05_puits")
            Obj("02_05_puits_E01", null, typeof(EnigmaComponent));
        else if (level == "02_14_TOUR-SOMMET")
        {
            // The saw that the sawmill next door needs brought in.
            Stuff<PosessibleComponent>("Saw", new Vector3(-5f, -3f, 0f), null);
        }
        else if (level == "02_14_scierie")
        {
            // Come in carrying the saw (its enigma), the ghost takes it to the bench, where it swings to
            // its place and cuts (an enigma solved at the end); the scene needs the saw possessed.
            var bench = Obj("02_14_scierie_E01", null, typeof(EnigmaComponent));
            bench.tag = "Enigma";
            bench.GetComponent<EnigmaComponent>().objToPossessToTriggEnigma = "Saw";
            var saw = CutScene<CutSceneSawComponent>("02_14_scierie_saw", typeof(AudioSource));
            saw.enigmaPrereq = "02_14_scierie_E01";
            saw.enigmaToTrigg = Obj("02_14_scierie_E02", null, typeof(EnigmaComponent)).GetComponent<EnigmaComponent>();
            saw.initPosition = new Vector3(2f, 0f, -4f);
            saw.initRotation = new Vector3(0f, 0f, 90f);
            saw.animCutScene = Chain("saw", "End");
        }
        else if (level == "01_02_vestibule")
        {
            // Said once the ghost lingers in the zone, with a tutorial box between the two texts.
            var said = CutScene<CutSceneStatic>("01_02_vestibule_cutscene", typeof(tutoBoxComponent));
            Trigger(said.gameObject, new Vector3(5f, 0f, 0f));
            said.texts = new[] { "01_02_vestibule_cutscene1", "TUTO", "01_02_vestibule_cutscene2" };
            said.GetComponent<tutoBoxComponent>().idMessage = "tuto_possess";
            said.GetComponent<tutoBoxComponent>().cutsceneTutoName = "01_02_vestibule_tuto";
            said.animCutScene = Chain("Text");
            // A hidden thing playing its own animation when the ghost passes.
            var egg = CutScene<CutSceneEasterEgg>("01_02_vestibule_easteregg", typeof(Animator));
            Trigger(egg.gameObject, new Vector3(-5f, 0f, 0f));
            egg.animCutScene = Chain("EasterEgg", "End");
        }
        else if (level == "01_11_NEXUS")
        {
            // The family's objects speak once their enigma is solved, the second after the first.
            var first = CutScene<CutSceneNexusObjects>("01_11_NEXUS_cutscene_E01");
            first.requireEnigma = "01_11_NEXUS_E01";
            var second = CutScene<CutSceneNexusObjects>("01_11_NEXUS_cutscene_E02");
            second.requireEnigma = "01_11_NEXUS_E02";
            second.dependsOn = first;
            foreach (var n in new[] { first, second })
            {
                Trigger(n.gameObject, new Vector3(n == first ? -8f : 8f, 5f, 0f));
                n.texts = new[] { n.name + "1" };
                n.animCutScene = Chain("Text");
            }
            // With the family's four enigmas the way out opens: the family cheers (Spine, chosen by
            // the animation through the ghost's MultipleSpineManager).
            var family = Obj("01_11_NEXUS_E11", null, typeof(EnigmaComponent));
            family.tag = "Enigma";
            family.GetComponent<EnigmaComponent>().nomsTriggerPrereq = Enumerable.Range(7, 4).Select(i => "01_11_NEXUS_E" + i.ToString("00")).ToArray();
            var outro = CutScene<CutSceneOutroComponent>("01_11_NEXUS_outro", typeof(AudioSource));
            outro.enigmaPrereq = family.name;
            outro.initPosition = new Vector3(0f, -2f, -4f);
            outro.spines = new[] { "mother", "father" }.Select(n => Obj(n, null, typeof(SkeletonAnimation)).GetComponent<SkeletonAnimation>()).ToArray();
            outro.animCutScene = Chain("text1 okText1", "outro1", "text2 okText2", "outro2", "text3 okText3", "sound", "text4")
                .AddEvent("outro1", 0.1f, "SelectSpine", 0).AddEvent("outro1", 0.2f, "PlayOnce", "bravo")
                .AddEvent("outro2", 0.1f, "SelectSpine", 1).AddEvent("outro2", 0.2f, "PlayOnce", "go");
        }
        else if (level == "01_05_cage-escalier")
        {
            // Malphas's first words as the ghost comes in, which open his introduction.
            var intro = Staged<CutSceneMalphas>("01_05_cage-escalier_cutscene", null, "Intro", Dialog(9, 4), "MalphasLaugh10 OkMalphas10",
                "Outro", "Text10 OkText10", "Malphas11");
            intro.enigmaPrereq = "01_05_cage-escalier_E01";
            var diner = Staged<CutsceneMalphasDinerIntro>("01_05_cage-escalier_diner", null, "Intro", "Text1 OkText1", "End");
            Trigger(diner.gameObject, new Vector3(5f, 0f, 0f));
            diner.enigmaToActivate = Enigma(intro.enigmaPrereq, -8f, 5f);
            diner.enigmaToActivate.tag = "Enigma";
        }
        else if (level == "02_08_rdc-tour")
            Trigger(Staged<CutsceneMalphasChurchComponent>("02_08_rdc-tour_cutscene", null, "IntroChurch", Dialog(3), "Malphas4 OkMalphas4",
                "Outro", "Text4 OkText4", "End").gameObject, new Vector3(5f, 0f, 0f));
        else if (level == "04_12_salle-des-statues")
            Trigger(Staged<CutsceneMalphasStatues>("04_12_salle-des-statues_cutscene", null, "IntroStatue", Dialog(4), "Malphas5 OkMalphas5",
                "Malphas6 OkMalphas6", "Outro", "Text5 OkText5", "End").gameObject, new Vector3(5f, 0f, 0f));
        else if (level == "02_11_caverne-cachee")
        {
            // Elrias comes out to the ghost, and leaves once the cave's enigma is solved; the
            // ghost rides on his animator ("elrimator").
            var elrimator = Obj("elrimator", null, typeof(Animator));
            Obj("elriasRender", elrimator.transform, typeof(MeshRenderer));
            Obj("Elrias").tag = "Elrias";
            var start = Staged<CutSceneElriasStart>("02_11_caverne-cachee_elrias", elrimator, "enterElrias", "idle OkText1",
                Enumerable.Range(1, 6).SelectMany(i => new[] { "ElriasTalk" + (i > 1 ? (i - 1).ToString() : "") + " OkElrias" + i, "idle" + i + " OkText" + (i + 1) }).ToArray(), "End");
            Trigger(start.gameObject, new Vector3(5f, 0f, 0f));
            var end = Staged<CutSceneElriasEnd>("02_11_caverne-cachee_elrias-end", elrimator, "SilentHillElrias", "SpeakElrias1 OkElrias1",
                "ExitElrias", "Idle1 OkText1", "End");
            end.enigmaPrereq = "02_11_caverne-cachee_E01";
            PlayerEnigma(end.enigmaPrereq, new Vector3(-5f, 0f, 0f));
        }
        else if (level == "04_09_caverne")
        {
            // The red ivy draws back once its enigma is solved.
            var ivy = Staged<CutsceneRedIvyComponent>("04_09_caverne_ivy", null, "wait go", "cutscene", "Text1 OkText1", "end");
            ivy.gameObject.AddComponent<SkeletonAnimation>();
            ivy.enigmaPrereq = "04_09_caverne_E01";
            PlayerEnigma(ivy.enigmaPrereq, new Vector3(-5f, 0f, 0f));
        }
        else if (level == "01_38_cabinet-of-curiosities")
        {
            // Haborym's three heads (Spine), their scenes driven by one animator on the scene object, and
            // the bust that speaks for them when looked at.
            string[] heads = { "cat", "snake", "woman" };
            var spines = heads.Select(h => Obj(h, null, typeof(SkeletonAnimation), typeof(AudioSource), typeof(CharacterSoundComponent))
                .GetComponent<SkeletonAnimation>()).ToArray();
            // Each head is a speaker, with its voice, as the ghost is.
            foreach (var head in spines)
            {
                head.tag = "Haborym"; head.loop = true; head.AnimationName = "idle";
                head.GetComponent<CharacterSoundComponent>().speachs = new[] { "haborym_" + head.name + "_speech" };
            }
            var haborym = Obj("Haborym", null, typeof(Animator), typeof(MessageBoxComponent), typeof(cutSceneHaborim1Controller),
                typeof(CutsceneHaborim2Controller), typeof(CutsceneHaborymSigilComponent));
            haborym.GetComponent<CutsceneHaborim2Controller>().enabled = false;
            int turn = 0;
            foreach (var scene in haborym.GetComponents<cutSceneHaborim1Controller>())
            {
                scene.cat = spines[0]; scene.snake = spines[1]; scene.woman = spines[2];
                scene.animatorObject = haborym;
                scene.initPosition = new Vector3(-2f, -2f, -4f);
                scene.initPositionCam = new Vector3(0f, 0f, -10f);
                scene.cutsceneName = "01_38_cabinet-of-curiosities_haborym" + (++turn);
                // The enigmas named as the achievements' rules spell them.
                scene.enigmaPrereq = "01_38_CABINET OF CURIOSITIES_E0" + turn;
                PlayerEnigma(scene.enigmaPrereq, new Vector3(-5f, 6f - 4f * turn, 0f));
                // Each speaking state starts its head's talk and its end state sets it back to idle (animation
                // events calling the controller).
                var states = HaborymStates[turn - 1].Split(' ').SelectMany(s => s.StartsWith("Text") ? new[] { s + " ok" + s }
                    : char.IsDigit(s[^1]) ? new[] { s + "Start", s + "Speak ok" + s, s + "End" } : new[] { s }).ToArray();
                scene.animCutScene = Chain(states);
                foreach (var st in states.Where(x => x.Contains("Start") || x.EndsWith("End") && x != "End"))
                    foreach (var h in heads.Where(h => st.StartsWith(char.ToUpper(h[0]) + h.Substring(1)) || st.StartsWith("All")))
                        scene.animCutScene.AddEvent(st.Split(' ')[0], 0.5f, "changeAnimation" + char.ToUpper(h[0]) + h.Substring(1),
                            st.Contains("Start") ? "talk" : "idle");
            }
            var bust = Clickable<MultiMessageBoxHaborimComponent>("Bust", new Vector3(5f, 2f, 0f), null);
            bust.idMess = new[] { "01_38_cabinet-of-curiosities_bust1", "01_38_cabinet-of-curiosities_bust2" };
            bust.speakers = spines.Select(h => h.gameObject).ToArray();
        }
        else if (Priests.ContainsKey(level))
        {
            // The priest's spirit passes once the room's enigma is solved, the camera following it.
            var (type, state) = Priests[level];
            var scene = Obj(level + "_priest", null, typeof(AudioSource), typeof(MessageBoxComponent), type);
            string enigma = level + "_E01";
            PlayerEnigma(enigma, new Vector3(-5f, 0f, 0f));
            var controller = new RuntimeAnimatorController().AddState(state, 6f).AddState("End", 1f, true).AddTransition(state, "End")
                .AddEvent(state, 0.1f, "startTraveling", 1);
            // The six scripts have these fields each (the sacristy's also the camera's start), from no common class.
            var fields = new System.Collections.Generic.Dictionary<string, object> { ["animCutScene"] = controller, ["enigmaPrereq"] = enigma,
                ["priestPrefab"] = Resources.Load("Prefabs/graphic/priest"), ["CameraFinAnimPos"] = new Vector3(4f, 2f, -10f), ["initPosition"] = new Vector3(0f, -1f, -10f) };
            foreach (var f in fields) type.GetField(f.Key)?.SetValue(scene.GetComponent(type), f.Value);
        }
        else if (level == "06_03_CRYPTE")
        {
            // The ending, good or bad by the enigma solved last, then the credits.
            var end = Staged<CutsceneMalphasEnd>("06_03_crypt_cutscene", null, "Intro", Dialog(7), "outro", "Text8 OkText8", "Text9 OkText9",
                "Text10 OkText10", "Text11", "end");
            end.animCutSceneBad = Chain(new[] { "Intro" }.Concat(Dialog(8, 8)).Concat(Enumerable.Range(9, 5).Select(i => "Text" + i + " OkText" + i))
                .Concat(new[] { "Text14", "Text15" }).ToArray());
            end.enigmaPrereq = "06_03_CRYPTE_E01";
            end.enigmaPrereqBad = "06_03_CRYPTE_E02";
            end.unlockAchievement = true;
            end.achievementUnlocked = Achievement.Freed;
            end.badEndingAchievement = Achievement.Labyrinth;
        }
    }

    // The spirit board's scene, part of its mini-game: once the board is shown, texts and the
    // words the planchette spells; the letters are read only after it.
    static void OuiJaCutScene(Transform board)
    {
        var scene = CutScene<CutSceneOuiJa>("03_06_grenier_ouija_cutscene", typeof(Animator));
        scene.transform.SetParent(board, false);
        scene.animatorObject = scene.gameObject;
        scene.animCutScene = Chain("Text1 OkText1", "Text2 OkText2", "Text3 OkText3", "OuiJa1 OkOuiJa1", "Text4 OkText4", "ouijaVibrating1",
            "Text5 OkText5", "Text6 OkText6", "OuiJa2 OkOuiJa2", "Text7 OkText7", "OuiJa3 OkOuiJa3", "Text8 OkText8", "ouijaVibrating2",
            "Text9 OkText9", "Text10");
    }

    // The order of Haborym's scenes: the heads' turns (each start, speak, end) and the ghost's texts.
    static readonly string[] HaborymStates =
    {
        "Awake Snake1 Cat1 Woman1 Text1 Cat2 Woman2 Snake2 Text2 Woman3 Cat3 Snake3 Text3 Snake4 All1 Text4 All2 Cat4 Woman4 Snake5 Text5",
        "Awake Snake1 Cat1 Woman1 Text1 All1 Woman2 End",
        "Awake Text1 All1 End",
    };

    static readonly System.Collections.Generic.Dictionary<string, (System.Type, string)> Priests = new System.Collections.Generic.Dictionary<string, (System.Type, string)>
    {
        ["02_08_TOUR-HAUT"] = (typeof(CutSceneTower), "priestTower1"), ["02_09_SOUS-SOL-TOUR"] = (typeof(CutSceneSSTowerComponent), "priestSS1"),
        ["02_10_TUNNEL"] = (typeof(CutSceneTunnelComponent), "priestTunnel1"), ["01_02_ENTREE-MAISON"] = (typeof(CutSceneEntreeMaison), "fatherMovement"),
        ["02_06_SACRISTIE"] = (typeof(CutsceneSacristieComponent), "priestSacristie1"), ["03_05_GRENIER"] = (typeof(CutSceneGrenierComponent), "spiritGrenier"),
    };

    // The Malphas dialogues: Malphas then the ghost, n times, Malphas laughing at the given turns.
    static string[] Dialog(int n, params int[] laughs)
    {
        return Enumerable.Range(1, n).SelectMany(i => new[] { (laughs.Contains(i) ? "MalphasLaugh" : "Malphas") + i + " OkMalphas" + i, "Text" + i + " OkText" + i }).ToArray();
    }

    // A scene played on Malphas's animator ("AnimCutSceneMalphas", which carries the ghost), once
    // the ghost is at initPosition and the camera at initPositionCam; Malphas speaks from his
    // DialogPosition.
    static T Staged<T>(string name, GameObject animator, params object[] states) where T : CutSceneMalphas
    {
        var scene = CutScene<T>(name);
        scene.animatorObject = animator ?? Obj("AnimCutSceneMalphas", null, typeof(Animator));
        scene.animCutScene = Chain(states.SelectMany(s => s as string[] ?? new[] { (string)s }).ToArray());
        scene.initPosition = new Vector3(-2f, -1f, -4f);
        scene.initPositionCam = new Vector3(0f, 0f, -10f);
        if (GameObject.FindWithTag("Malphas") == null)
        {
            var malphas = Sprite("Malphas", null, Color.white);
            malphas.tag = "Malphas";
            malphas.transform.position = new Vector3(3f, 0f, 0f);
            Obj("DialogPosition", malphas.transform).transform.localPosition = new Vector3(0f, 2f, 0f);
        }
        return scene;
    }

    // An enigma solved by the ghost going over it.
    static void PlayerEnigma(string name, Vector3 at)
    {
        var enigma = Obj(name, null, typeof(EnigmaComponent));
        enigma.tag = "Enigma";
        Trigger(enigma, at);
        enigma.GetComponent<EnigmaComponent>().triggEnigmaWhenPlayerCollide = true;
    }

    static void Trigger(GameObject g, Vector3 at)
    {
        g.transform.position = at;
        var zone = g.AddComponent<BoxCollider2D>();
        zone.isTrigger = true;
        zone.size = new Vector2(2f, 2f);
    }

    // A cut-scene object: its script, and the message box it shows its texts with.
    static T CutScene<T>(string name, params System.Type[] more) where T : Component
    {
        return Obj(name, null, more.Prepend(typeof(MessageBoxComponent)).Append(typeof(T)).ToArray()).GetComponent<T>();
    }

    // A cut scene's controller: its states ("name" or "name bool") in order, each going on to the
    // next when its bool is set, or else once played (2 s); the last one stays.
    public static RuntimeAnimatorController Chain(params string[] states)
    {
        var c = new RuntimeAnimatorController();
        string last = null;
        foreach (var s in states)
        {
            var w = s.Split(' ');
            c.AddState(w[0], 2f, s == states[^1]);
            if (last != null) { var lw = last.Split(' '); c.AddTransition(lw[0], w[0], lw.Skip(1).ToArray()); }
            last = s;
        }
        return c;
    }
}
