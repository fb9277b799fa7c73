/*
 * Assembles the game scene in code: it creates config, meme, template, item and monologue assets,
 * the room objects and the UI under a shared canvas, and fills their serialized fields through
 * Set. Build fixes the order: the canvas comes first because the UI helpers parent to _canvas, the
 * player and dealer are made before the parts that receive their camera, pivot or animator, and Pc
 * runs before Panels because it returns the meme slots the info viewer needs. Six installers go
 * onto one SceneContext object, four of them given configs.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Project.Scripts.PostSystem._3DVersion;
using CamInteractions;
using CamInteractions.View;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VFX;
using Zenject;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// The "Game" scene: the room, the player, the PC with its template grid, the store, the quota payer,
    /// the UI panels and the SceneContext with the six installers and their configs. Placeholder art only.
    /// The player stands at the origin looking along +z; everything to use lies in view.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// Set at the start of Build and read by Monologues, Interactables, Pc and Panels, so those
        /// must run after it; every Build call replaces it with a new canvas.
        /// </summary>
        private static Transform _canvas;

        public static void Build()
        {
            // Order matters: Zip pairs these by position with 0.5, 1, 1, 2 and 3, so Horizontal
            // gets 0.5 and BorderCorners 3, and Store takes patterns[0] and patterns[1] for its
            // two pattern items.
            var patterns = new BasePatternData[]
            {
                Pattern<HorizontalPattern>("Horizontal"), Pattern<DiagonalPatternL>("DiagonalL"), Pattern<DiagnoalPatternR>("DiagonalR"),
                Pattern<BorderPattern>("Border"), Pattern<BorderPatternCorners>("BorderCorners"),
            };
            // The same meme array feeds AllMemes and the keys of InitialMemesWeights, so both
            // refer to the same asset instances; every meme starts at weight 1.
            var memes = Memes();
            var postConfig = Asset<PostSystemConfig>("PostSystemConfig")
                .Set("AllMemes", memes)
                .Set("TempData", Templates())
                .Set("MemeTypesCoefs", new Dictionary<SingleMemeType, float> { [SingleMemeType.Old] = 1, [SingleMemeType.New] = 1, [SingleMemeType.Brainrot] = 1, [SingleMemeType.Gachi] = 1 })
                .Set("PatternsCoefs", patterns.Zip(new[] { 0.5f, 1f, 1f, 2f, 3f }).ToDictionary(p => p.First, p => p.Second))
                .Set("InitialMemesWeights", memes.ToDictionary(meme => meme, _ => 1f));
            // Only Gachi gets a style entry here, with a red font colour.
            var styles = Asset<MemeTypesStylesConfig>("MemeTypesStyles");
            styles.Styles[SingleMemeType.Gachi] = new MemeTypesStylesConfig.Style { fontColor = Color.red };

            var blip = Clip("blip");
            // welcome is played by the Bootstrapper; warning and lastWarning go to the round
            // system's attempt bank, and warning's Trollface camera id resolves to the camera
            // pooled in Monologues.
            var welcome = Monologue("Дилер", MonologueCameraId.None, null, "Добро пожаловать на мемопочту.", "Собирай шаблоны и плати квоту.");
            var warning = Monologue("Троллфейс", MonologueCameraId.Trollface, blip, "Мало.", "Ещё раз так сделаешь...");
            var lastWarning = Monologue("Дилер", MonologueCameraId.None, null, "Последняя попытка.");

            // The canvas object also carries the AudioSource shared by every UIButtonSound;
            // playOnAwake is off so it stays quiet until a click.
            _canvas = Go("Canvas", ui: true).transform;
            var uiAudio = _canvas.gameObject.Add<AudioSource>();
            uiAudio.playOnAwake = false;
            // A 20 by 1 by 20 box centred at y -0.5 spans y -1 to 0, so its top is the floor at y
            // 0, on default layer 0 and outside both interaction masks.
            Box("Floor", null, new Vector3(0, -0.5f, 0), new Vector3(20, 1, 20), 0);

            // The camera and pivot are reused below: PlayerInstaller and Pc get the camera, and
            // Monologues finds the player's Cinemachine camera under the pivot.
            var (player, cam, pivot) = Player();
            // All six installers live on the SceneContext object and are added to Installers in
            // this order.
            var context = Go("SceneContext").Add<SceneContext>();
            // camConfig's punch curve rises from 0 at time 0 to 1 at 0.5 and falls back to 0 at 1,
            // with punchForce 2.
            context.Installers.Add(context.gameObject.Add<PlayerInstaller>().Set("playerConfig", Asset<PlayerConfig>("PlayerConfig"))
                .Set("camConfig", Asset<CamConfig>("CamConfig").Set("punch", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0))).Set("punchForce", 2f))
                .Set("rotateTargetCam", pivot).Set("cam", cam.transform));
            context.Installers.Add(context.gameObject.Add<EconomyInstaller>().Set("_storeSlotsConfig", Asset<StoreSlotsConfig>("StoreSlotsConfig")
                .Set("ErrorClip", Clip("error")).Set("OpenClip", Clip("slot_open")).Set("CloseClip", Clip("slot_close"))));
            // Three quota stages: 10, then 30, then 60.
            context.Installers.Add(context.gameObject.Add<ScoresSystemInstaller>().Set("quotaConfig", Asset<QuotaConfig>("QuotaConfig").Set("StageToQuota", new List<float> { 10, 30, 60 })));
            context.Installers.Add(context.gameObject.Add<StatisticInstaller>());
            context.Installers.Add(context.gameObject.Add<PostSystemInstaller>().Set("postSystemConfig", postConfig).Set("memeTypesStyles", styles));
            context.Installers.Add(context.gameObject.Add<MonologueSystemInstaller>());

            var bootstrapper = Go("Bootstrapper");
            // The Bootstrapper receives the player and a list holding only the welcome monologue.
            bootstrapper.Add<Bootstrapper>().Set("_player", player).Set("initialMonologues", new List<Monologue> { welcome });
            bootstrapper.Add<TimeScaleBootstrapper>();

            var dealer = Dealer();
            Monologues(dealer, pivot, blip, uiAudio);
            Interactables(dealer);
            var store = Store(patterns);
            // Reroll clicks call Generate on the Store built just above, so Store must be created
            // before this listener.
            var reroll = Go("RerollButton", _canvas, ui: true);
            reroll.Add<Button>().onClick.AddListener(() => store.Generate());
            reroll.Add<UIButtonSound>().Set("clickClip", Clip("click")).Set("uiAudioSource", uiAudio);
            Text("StorePrice", reroll.transform);
            // The StorePrice label is created on the line above so that GetComponentInChildren
            // finds it; it is the only TMP_Text under the button.
            reroll.Add<StorePriceViewer>().Set("storePriceText", reroll.GetComponentInChildren<TMP_Text>()).Set("transitionTime", 0.2f);
            // Pc runs first as the argument, building the PC and returning its three meme slots
            // for the info panel.
            Panels(Pc(cam), patterns);

            var round = Go("RoundSystem", _canvas, ui: true).Add<RoundSystem>();
            var lose = Text("LosePanel", _canvas, "YOU GOT MOGGED").gameObject.Hidden();
            var win = Text("WinPanel", _canvas, "YOU WIN").gameObject.Hidden();
            // Three indicators and three monologue lists line up by index: the first has no
            // monologue, the second plays warning and the third lastWarning.
            round.Set("attemptsIndicators", Enumerable.Range(0, 3).Select(i => Image($"Attempt{i}", round.transform)).ToList())
                .Set("attemptsMonologuesBank", new List<List<Monologue>> { new(), new() { warning }, new() { lastWarning } })
                .Set("indicatorFadeTime", 0.2f);
            // The lose and win labels start hidden; these events only switch them on.
            round.Set("onMogged", Event(() => lose.SetActive(true))).Set("onWin", Event(() => win.SetActive(true)));
            Go("Fan", null, new Vector3(1.5f, 2.5f, 3)).Add<RotateAboutAxis>().Set("duration", 2f).Set("axis", Vector3.up);
        }

        /// <summary>
        /// Wraps a lambda in a new UnityEvent with one runtime listener, so it can be stored in a
        /// serialized UnityEvent field through Set.
        /// </summary>
        private static UnityEngine.Events.UnityEvent Event(UnityEngine.Events.UnityAction action)
        {
            var unityEvent = new UnityEngine.Events.UnityEvent();
            unityEvent.AddListener(action);
            return unityEvent;
        }

        /// <summary>
        /// The asset name, PatternName and description all come from one name, which Panels also
        /// uses in the coefficient label names.
        /// </summary>
        private static T Pattern<T>(string name) where T : BasePatternData
            => Asset<T>(name).Set("PatternName", name).Set("PatternDescription", $"{name} of memes sharing a type");

        /// <summary>
        /// The asset is named by author, so welcome and lastWarning share a name. Phrases are
        /// appended in the given order, and a blip is added only when one is passed, so of the
        /// three built here only warning gets one.
        /// </summary>
        private static Monologue Monologue(string author, MonologueCameraId camera, AudioClip blip, params string[] phrases)
        {
            var monologue = Asset<Monologue>(author).Set("Author", author).Set("CameraId", camera);
            monologue.Phrases.AddRange(phrases);
            if (blip != null)
            {
                monologue.BlipsPool.Add(blip);
            }

            return monologue;
        }

        private static Meme[] Memes()
        {
            // single is a 1 by 1 grid, bar 2 by 1, and corner 2 by 2 with element [1,1] false,
            // three cells filled. Each array is shared by every meme using that shape, since Set
            // stores the reference.
            bool[,] single = { { true } }, bar = { { true }, { true } }, corner = { { true, true }, { true, false } };
            // Cost rises with filled cells: 2 for one, 3 for two and 4 for three. Types are flags,
            // so Doge counts as both Old and New.
            var specs = new (string Name, MemeTypes Types, bool[,] Shape, float Cost)[]
            {
                ("Trollface", MemeTypes.Old, single, 2), ("Doge", MemeTypes.Old | MemeTypes.New, bar, 3),
                ("Skibidi", MemeTypes.Brainrot, single, 2), ("Sigma", MemeTypes.Brainrot, corner, 4),
                ("Billy", MemeTypes.Gachi, single, 2), ("Van", MemeTypes.Gachi | MemeTypes.Old, bar, 3),
                ("Cat", MemeTypes.New, single, 2), ("Rickroll", MemeTypes.Old, corner, 4),
            };
            using (UnityEngine.SceneManagement.SceneManager.AssetsScope())
            {
                // ToArray inside the using block runs the lazy Select while the scope is still
                // open, so every piece and view is created within it.
                return specs.Select(spec =>
                {
                    // Two objects per meme: Prefab is the draggable piece with DraggedMeme and its
                    // success and failure materials, ViewPrefab a bare mesh.
                    var piece = Go($"Piece_{spec.Name}");
                    Mesh(piece, spec.Name);
                    piece.Add<DraggedMeme>()
                        .Set("_succesMaterials", new List<Material> { new(Shader.Find("Standard")) { name = "Success" } })
                        .Set("_failureMaterials", new List<Material> { new(Shader.Find("Standard")) { name = "Failure" } });
                    var view = Go($"View_{spec.Name}");
                    Mesh(view, spec.Name);
                    return Asset<Meme>(spec.Name).Set("MemeName", spec.Name).Set("MemeDescription", $"{spec.Name} meme")
                        .Set("MemeTypes", spec.Types).Set("Pattern", spec.Shape).Set("Cost", spec.Cost)
                        .Set("Prefab", piece).Set("ViewPrefab", view);
                }).ToArray();
            }
        }

        private static TemplateData[] Templates()
        {
            // Grids are Width by Height cells: Small 2 by 2 priced -2, Medium 3 by 3 priced 0 and
            // Large 4 by 3 priced 3.
            var specs = new (TemplateType Type, int Width, int Height, float Price)[] { (TemplateType.Small, 2, 2, -2), (TemplateType.Medium, 3, 3, 0), (TemplateType.Large, 4, 3, 3) };
            using (UnityEngine.SceneManagement.SceneManager.AssetsScope())
            {
                return specs.Select(spec =>
                {
                    var root = Go($"Template{spec.Type}");
                    var view = root.Add<TemplateView>().Set("pointsText", Text("Points", root.transform));
                    for (var x = 0; x < spec.Width; x++)
                    {
                        for (var y = 0; y < spec.Height; y++)
                        {
                            // Cells sit 0.1 apart and measure 0.09, leaving 0.01 gaps; Large spans
                            // x 0 to 0.3 and y 0 to 0.2. They are on PcLayer so the PcInteractor
                            // mask of 128 can hit them.
                            var cell = Box($"Cell_{x}_{y}", root.transform, new Vector3(x, y, 0) * 0.1f, new Vector3(0.09f, 0.09f, 0.02f), PcLayer);
                            // Each cell records its grid coordinates and points back to its
                            // TemplateView.
                            cell.Add<SlotData>().Set("_templateView", view).Set("x", x).Set("y", y).Set("vfx", cell.Add<VisualEffect>());
                        }
                    }

                    // TemplateData fields are assigned directly in the next statement;
                    // templateViewPrefab is the TemplateView component on the root, not the
                    // GameObject.
                    var data = Asset<TemplateData>($"{spec.Type}Template");
                    (data.templateType, data.size, data.price, data.templateViewPrefab) = (spec.Type, new Vector2Int(spec.Width, spec.Height), spec.Price, view);
                    return data;
                }).ToArray();
            }
        }

        private static (Player Player, Camera Camera, Transform Pivot) Player()
        {
            // The body stands at y 1 and the pivot adds 0.6, so the camera looks from y 1.6.
            var go = Go("Player", null, new Vector3(0, 1, 0));
            var player = go.Add<Player>().Set("walkClips", new[] { Clip("step1"), Clip("step2") });
            go.GetComponent<AudioSource>().playOnAwake = false;
            var pivot = Go("CamPivot", go.transform, new Vector3(0, 0.6f, 0)).transform;
            var cam = Go("MainCamera", pivot).Add<Camera>();
            // CamInteractor sees only InteractLayer objects within 4 units; the PC desk at (0,
            // 1.6, 2.5) is 2.5 from the camera at (0, 1.6, 0).
            cam.gameObject.Add<CamInteractor>().Set("cam", cam).Set("layerMask", Mask(InteractLayer)).Set("distance", 4f);
            go.Add<CamRotater>().Set("cam", cam.transform);
            go.Add<PlayerHand>().Set("handTarget", Go("HandTarget", cam.transform, new Vector3(0.3f, -0.3f, 0.6f)).transform).Set("handedDuration", 0.3f);
            // This is the only CinemachineCamera under the pivot, so Monologues picks it as
            // playerCamCinemachine.
            Go("PlayerVCam", cam.transform).Add<CinemachineCamera>();
            return (player, cam, pivot);
        }

        private static Animator Dealer()
        {
            // Placed just above the quota payer at x -0.9; its animator is passed to both
            // MonologuesSystem and QuotaPayer.
            var dealer = Go("Dealer", null, new Vector3(-0.9f, 1.9f, 2.6f));
            // The reacting list names only PickItem; both callbacks only write to the log.
            var events = dealer.Add<AnimatorEvents>().Set("shortReactingList", true).Set("animationsReactingList", new List<string> { "PickItem" })
                .Set("onAnimationStart", Event(() => Debug.Log("Dealer: picks the template up")))
                .Set("onAnimationEnd", Event(() => Debug.Log("Dealer: puts it away")));
            // The Animator is looked up on the same object rather than added here.
            var animator = events.GetComponent<Animator>();
            animator.AddState("Idle", 1, true);
            animator.AddState("PickItem", 0.5f, false, "Idle");
            return animator;
        }

        private static void Monologues(Animator dealer, Transform pivot, AudioClip blip, AudioSource uiAudio)
        {
            // The window is parented to a root holding MonologuesSystem, so the system stays
            // active while the window is hidden at the end.
            var root = Go("Monologues", _canvas, ui: true);
            var window = Go("MonologueWindow", root.transform, ui: true);
            var button = Go("ContinueButton", window.transform, ui: true);
            // The Trollface camera starts disabled and is registered in the pool under
            // MonologueCameraId.Trollface.
            var trollCam = Go("TrollfaceVCam", null, new Vector3(0, 2, 1)).Add<CinemachineCamera>();
            trollCam.enabled = false;
            var system = root.Add<MonologuesSystem>().Set("dealerAnimator", dealer).Set("monologueWindow", window)
                .Set("author", Text("MonologueAuthor", window.transform)).Set("text", Text("MonologueText", window.transform))
                .Set("manualModeIndicator", Text("ManualIndicator", window.transform, "Нажми, чтобы продолжить").gameObject)
                .Set("manualModeContinueButton", button.Add<Button>()).Set("playerCamCinemachine", pivot.GetComponentInChildren<CinemachineCamera>())
                .Set("letterWriteTime", 0.03f).Set("blipsAudioSource", root.Add<AudioSource>()).Set("phrasesAutoDelay", 0.5f)
                .Set("monologuesCameraPool", new Dictionary<MonologueCameraId, CinemachineCamera> { [MonologueCameraId.Trollface] = trollCam });
            // GetComponent returns the Button added in the chain above; its click calls
            // ProccessClick on the system.
            button.GetComponent<Button>().onClick.AddListener(system.ProccessClick);
            button.Add<UIButtonSound>().Set("clickClip", Clip("click")).Set("uiAudioSource", uiAudio);
            // Hidden only after wiring, so every field already points at it.
            window.SetActive(false);
        }

        private static void Interactables(Animator dealer)
        {
            // Three 0.3 unit cubes on InteractLayer in a row at y 1.2, z 2.5: money button at x
            // -1.5, quota payer at -0.9, shredder at 0.9. The farthest, at x -1.5, is about 2.9
            // from the camera, inside the 4 unit reach.
            Box("MoneyButton", null, new Vector3(-1.5f, 1.2f, 2.5f), Vector3.one * 0.3f, InteractLayer).Add<MoneyBankTestButton>();
            var payer = Box("QuotaPayer", null, new Vector3(-0.9f, 1.2f, 2.5f), Vector3.one * 0.3f, InteractLayer).Add<QuotaPayer>();
            payer.Set("dealerAnimator", dealer).Set("submitClips", new[] { Clip("submit") }).Set("TimeToUse", 0.5f);
            var deletor = Box("TemplateDeletor", null, new Vector3(0.9f, 1.2f, 2.5f), Vector3.one * 0.3f, InteractLayer);
            // maxDeletedTemplates is 2; the fullness image starts at fill 0 and its gradient runs
            // green to red.
            deletor.Add<TemplateDeletor>().Set("maxDeletedTemplates", 2).Set("fullnessSlideIndicator", Image("DeletorFill", _canvas, 0))
                .Set("fullnessGradient", Gradient(Color.green, Color.red)).Set("indicatorFullingTime", 0.2f).Set("deleteSound", Clip("shred"))
                .Set("lockSound", Clip("lock")).Set("unlockSound", Clip("unlock")).Set("receiver", Go("Receiver", deletor.transform).transform)
                .Set("unlockedReceiverPostition", new Vector3(0, 0.1f, 0)).Set("receiverRotateTime", 0.2f).Set("Name", "Шредер").Set("Description", "Уничтожает шаблоны");
        }

        private static Store Store(BasePatternData[] patterns)
        {
            var store = Go("Store").Add<Store>();
            // Four items for three slots: two meme type boosts and two pattern items, whose
            // Horizontal and DiagonalL assets come from patterns[0] and patterns[1].
            var items = new List<ItemData>
            {
                Item<MemeTypeCoefficientEffectItemData>("Old boost", "Old memes score more", 2).Set("MemeType", SingleMemeType.Old).Set("CoefficientAdd", 0.5f),
                Item<MemeTypeCoefficientEffectItemData>("Brainrot boost", "Brainrot scores more", 3).Set("MemeType", SingleMemeType.Brainrot).Set("CoefficientAdd", 1f),
                Item<PatternCoefficientEffectItemData>("Row bonus", "Rows count more", 2).Set("PatternType", patterns[0]).Set("CoefficientModifier", 0.5f),
                Item<PatternCoefficientEffectItemData>("Diagonal multiplier", "Diagonals multiply", 4).Set("PatternType", patterns[1]).Set("IsExponential", true).Set("CoefficientModifier", 1.5f),
            };
            var slots = Enumerable.Range(0, 3).Select(i =>
            {
                // Slots sit 0.6 apart at x -1.5, -0.9 and -0.3, at y 2.2 above the payer row.
                var go = Box($"StoreSlot{i}", null, new Vector3(-1.5f + i * 0.6f, 2.2f, 2.5f), Vector3.one * 0.4f, InteractLayer);
                var platform = Go("Platform", go.transform).transform;
                // The trigger box under the platform is passed as modelSizeConstraint; as a
                // trigger it does not block physical movement.
                var size = Go("SizeBox", platform).Add<BoxCollider>();
                size.isTrigger = true;
                return go.Add<StoreSlot>().Set("door", Go("Door", go.transform).transform).Set("openedDoorPos", new Vector3(0.3f, 0, 0))
                    .Set("slot", platform).Set("openedSlotYHeight", 0.1f).Set("cup", Go("Cup", go.transform).transform).Set("cupOpenTime", 0.1f)
                    .Set("cupOpenAngles", new Vector3(-60, 0, 0)).Set("particle", Go("Particles", go.transform).Add<ParticleSystem>())
                    .Set("particleTarget", go.transform).Set("itemModelSpawn", Go("ItemSpawn", platform).transform).Set("modelSizeConstraint", size)
                    .Set("price", Text("Price", go.transform)).Set("doorHorizontalMoveSpeed", 3f).Set("doorVerticalMoveSpeed", 3f).Set("slotVerticalMoveSpeed", 1f);
            }).ToList();
            store.Set("_storeItemsPool", items).Set("_storeSlots", slots);
            return store;
        }

        private static T Item<T>(string title, string description, float price) where T : ItemData
        {
            // Built inside the assets scope like the meme and template objects; the visual is
            // stretched to twice its x scale before the mesh is added.
            using (UnityEngine.SceneManagement.SceneManager.AssetsScope())
            {
                var visual = Go($"Visual_{title}");
                visual.transform.localScale = new Vector3(2, 1, 1);
                Mesh(visual, title);
                return Asset<T>(title).Set("Title", title).Set("Description", description).Set("Price", price).Set("VisualPrefab", visual);
            }
        }

        private static MemeSlotView[] Pc(Camera cam)
        {
            // Children of pcRoot use local positions, so the start button at local (0.8, 1, 0)
            // sits at world z 1.2. The desk is a root object on InteractLayer for the player's
            // reach; the buttons, selectors and slots under pcRoot are on PcLayer for
            // PcInteractor.
            var pcRoot = Go("PcTable", null, new Vector3(0, 0, 1.2f)).transform;
            var controller = Go("PostSystem", pcRoot).Add<PostSystemController>();
            var desk = Box("PcDesk", null, new Vector3(0, 1.6f, 2.5f), new Vector3(0.6f, 0.4f, 0.1f), InteractLayer);
            var pc = desk.Add<InteractablePC>().Set("controller", controller).Set("TimeToUse", 0.5f);
            // The Outline component is added and stored in OutlineRef in one statement.
            desk.Add<OutlineRef>().outline = desk.Add<Outline>();
            Go("PcInteractor", pcRoot).Add<PcInteractor>().Set("mainCam", cam).Set("layerMask", Mask(PcLayer));
            var start = Box("StartButton", pcRoot, new Vector3(0.8f, 1.0f, 0), new Vector3(0.15f, 0.1f, 0.05f), PcLayer).Add<PcButton>();
            start.onClick.AddListener(controller.ClickButton);
            // Index i places the selectors at x -0.4, 0 and 0.4, and the same order fills the
            // small, medium and large selector fields of the controller; all three start inactive.
            var selectors = new[] { "SelectorSmall", "SelectorMedium", "SelectorLarge" }.Select((name, i) =>
            {
                var go = Box(name, pcRoot, new Vector3(-0.4f + i * 0.4f, 1.45f, 0), new Vector3(0.3f, 0.15f, 0.05f), PcLayer);
                var selector = go.Add<TemplateSelector>().Set("sizeText", Text("Size", go.transform)).Set("priceText", Text("Price", go.transform))
                    .Set("controller", controller).Set("buttonImage", go.Add<Image>());
                go.Add<PcButton>().onClick.AddListener(selector.Select);
                go.SetActive(false);
                return selector;
            }).ToArray();
            // Three slots stacked at y 1.0, 1.15 and 1.3; the same array goes to the controller
            // and back to Build for Panels.
            var slots = Enumerable.Range(0, 3).Select(i =>
            {
                var go = Box($"MemeSlot{i}", pcRoot, new Vector3(-0.7f, 1.0f + i * 0.15f, 0), new Vector3(0.12f, 0.12f, 0.05f), PcLayer);
                return go.Add<MemeSlotView>().Set("animatedSlot", Go("Lid", go.transform).transform).Set("startRotation", new Vector3(90, 0, 0))
                    .Set("duration", 0.2f).Set("interval", 0.1f).Set("holdedObjAnim", Go("Holder", go.transform).transform).Set("endRot", new Vector3(20, 0, 0))
                    .Set("holdedDur", 0.1f).Set("shakeStrenght", Vector3.one * 5).Set("shakeDur", 0.5f).Set("upVec", new Vector3(0, 0.05f, 0))
                    .Set("upDur", 0.1f).Set("downDur", 0.1f).Set("openClip", Clip("lid_open")).Set("closeClip", Clip("lid_close"))
                    .Set("editClip", Clip("slot_edit")).Set("cam", cam).Set("layer", Mask(PcLayer));
            }).ToArray();
            var templateTarget = Go("TemplateTarget", pcRoot, new Vector3(-0.15f, 1.05f, 0)).transform;
            // The door starts at (0.6, 0.9, 0.3), the same value as basePos; backPos moves 0.1
            // further along z and upPos raises y to 1.1.
            var creator = Go("TemplateCreator", pcRoot).Add<TemplateCreator>().Set("spawn", Go("TemplateSpawn", pcRoot, new Vector3(0.6f, 0.8f, 0.3f)).transform)
                .Set("target", templateTarget).Set("animatedDoor", Go("TemplateDoor", pcRoot, new Vector3(0.6f, 0.9f, 0.3f)).transform)
                .Set("backPos", new Vector3(0.6f, 0.9f, 0.4f)).Set("upPos", new Vector3(0.6f, 1.1f, 0.4f)).Set("basePos", new Vector3(0.6f, 0.9f, 0.3f))
                .Set("timeToTransformTemp", 0.5f).Set("timeToTempOnTarget", 0.5f);
            var wiggler = Go("CamWiggler", pcRoot).Add<CamWiggler>().Set("target", cam.transform).Set("maxPosPunch", Vector3.one * 0.05f);
            // The counter shares the CamWiggler on the camera transform; it gets two count sounds
            // plus a final one, and countToMaxSpeed is 4.
            var counter = Go("PatternCounter", pcRoot).Add<PatternCounterView>().Set("wiggler", wiggler).Set("coefText", Text("CoefText", pcRoot, "1X"))
                .Set("maxTimeToShowPattern", 0.5f).Set("minTimeToShowPattern", 0.2f).Set("countToMaxSpeed", 4)
                .Set("patternsCountsSounds", new List<AudioClip> { Clip("count1"), Clip("count2") }).Set("finalCountSound", Clip("count_final"));
            var costFace = Go("CostFace", pcRoot, new Vector3(0.4f, 1.0f, 0));
            costFace.Add<CostCounterView>().Set("costFace", costFace).Set("costText", Text("CostText", costFace.transform)).Set("punchDuration", 0.2f).Set("pointScale", 0.05f);
            // Both hint labels sit on the canvas and are active when created; the controller
            // receives their GameObjects, and CamAnimator is built inside this chain.
            controller.Set("escTxt", Text("EscHint", _canvas, "Esc - выйти").gameObject).Set("rotateTxt", Text("RotateHint", _canvas, "Q/E - повернуть").gameObject)
                .Set("pc", pc).Set("slots", slots).Set("templateTarget", templateTarget).Set("camAnimator", CamAnimator(cam))
                .Set("smallTemplateSelector", selectors[0]).Set("mediumTemplateSelector", selectors[1]).Set("largeTemplateSelector", selectors[2])
                .Set("tempCreator", creator).Set("patternCounterView", counter);
            return slots;
        }

        private static Animator CamAnimator(Camera cam)
        {
            // Sits on cam.transform.parent, which is the player's pivot, and gets three states
            // each added with 0.5 and false.
            var animator = Go("CamAnimator", cam.transform.parent).Add<Animator>();
            foreach (var state in new[] { "Wait", "SelectTemplate", "CamOnTable" })
            {
                animator.AddState(state, 0.5f, false);
            }

            return animator;
        }

        private static void Panels(MemeSlotView[] slots, BasePatternData[] patterns)
        {
            var views = _canvas.gameObject;
            // Creates a hidden container under the canvas with a label inside; the second argument
            // becomes the label's object name while its text stays empty, and callers reach the
            // container through transform.parent.
            TMP_Text Panel(string name, string text) => Text(text, Go(name, _canvas, ui: true).Hidden().transform);
            var name = Panel("NamePanel", "NameText");
            var description = Panel("DescPanel", "DescText");
            var use = Panel("UsePanel", "UseText");
            var cursor = Go("Cursor", _canvas, ui: true).Hidden();
            // All three interactor view components share the canvas object, each with its own name
            // and description panels.
            views.Add<CamInteratorView>().Set("objNameContainer", name.transform.parent).Set("objName", name).Set("objDesContainer", description.transform.parent)
                .Set("objDes", description).Set("objUseContainer", use.transform.parent).Set("objInteractText", use).Set("cursor", cursor.transform)
                .Set("img", Image("Fill", cursor.transform, 0)).Set("objNameMoveXStrt", -200f).Set("objNameMoveTime", 0.3f)
                .Set("objDesMoveXStrt", -500f).Set("objUseMoveXStrt", -600f).Set("objUseMoveXEnd", -300f).Set("objUseMoveTime", 0.2f);
            var nameB = Panel("NamePanelB", "NameTextB");
            // Only the B name panel is shifted 40 up.
            nameB.transform.parent.localPosition = new Vector3(0, 40, 0);
            var descriptionB = Panel("DescPanelB", "DescTextB");
            var cursorB = Go("CursorB", _canvas, ui: true).Hidden();
            // View B has no use container; its interact label is a child of cursorB.
            views.Add<CamInteratorViewB>().Set("objNameContainer", nameB.transform.parent).Set("objName", nameB).Set("objDesContainer", descriptionB.transform.parent)
                .Set("objDes", descriptionB).Set("objInteractText", Text("UseTextB", cursorB.transform)).Set("cursor", cursorB.transform)
                .Set("img", Image("FillB", cursorB.transform, 0));
            var nameC = Panel("NamePanelC", "NameTextC");
            var useC = Panel("UsePanelC", "UseTextC");
            // View C has no cursor, and its description label sits inside the C name container.
            views.Add<CamInteratorViewTest2>().Set("objNameContainer", nameC.transform.parent).Set("objName", nameC)
                .Set("objDes", Text("DescTextC", nameC.transform.parent)).Set("objUseContainer", useC.transform.parent).Set("objInteractText", useC);

            // Passing true as ui gives the money panel a RectTransform; position (0, 100, 0) is
            // local to the canvas.
            var money = Go("MoneyPanel", _canvas, new Vector3(0, 100, 0), true);
            money.Add<MoneyBankViewer>().Set("balanceOutput", Text("MoneyText", money.transform, "0.00")).Set("transitionTime", 0.3f);
            // The revealer is given the panel itself as its container.
            money.Add<UIRevealerByMoney>().Set("revealingContainer", money.transform).Set("showTime", 0.3f);

            var quota = Go("QuotaPanel", _canvas, ui: true);
            // Unlike the shredder's gradient this one runs red to green; both bars start at fill
            // 0.
            quota.Add<QuotaViewer>().Set("progressBarGradient", Gradient(Color.red, Color.green)).Set("progressBar", Image("QuotaBar", quota.transform, 0))
                .Set("transitionBar", Image("QuotaTransitionBar", quota.transform, 0)).Set("quotaBankOutput", Text("QuotaBankText", quota.transform))
                .Set("currentQuotaOutput", Text("QuotaText", quota.transform));

            var stats = Go("StatsPanel", _canvas, ui: true);
            // One label per StatisticKeys value, keyed by that value.
            stats.Add<StatisticViewer>().Set("statisticOutputs", System.Enum.GetValues<StatisticKeys>().ToDictionary(key => key, key => Text($"Stat_{key}", stats.transform)));

            var coefs = Go("CoefsPanel", _canvas, ui: true);
            // Meme type labels are keyed by enum value and pattern labels by the pattern asset,
            // named with PatternName.
            coefs.Add<CoefsRepositoryViewer>()
                .Set("memeTypesCoefsOutputs", System.Enum.GetValues<SingleMemeType>().ToDictionary(type => type, type => Text($"Coef_{type}", coefs.transform)))
                .Set("patternsCoefsOutputs", patterns.ToDictionary(pattern => pattern, pattern => Text($"Coef_{pattern.PatternName}", coefs.transform)));

            var viewer = Go("MemeInfo", _canvas, ui: true);
            // The info panel starts hidden.
            var info = Go("MemeInfoPanel", viewer.transform, ui: true).Hidden();
            // One highlightable view per meme type, parented to the canvas rather than to the
            // MemeInfo object.
            var typeViews = System.Enum.GetValues<SingleMemeType>().Select(type =>
            {
                var go = Go($"TypeView_{type}", _canvas, ui: true);
                return go.Add<HighlitableMemeTypeView>().Set("MemeType", type).Set("highlightableImage", go.Add<Image>()).Set("markedColor", Color.green)
                    .Set("typeName", Text($"TypeName_{type}", go.transform)).Set("typeCoef", Text($"TypeCoef_{type}", go.transform));
            }).ToList();
            // Receives the meme slots returned by Pc and the type views built just above.
            viewer.Add<MemeSlotsInfoViewer>().Set("memeSlots", slots.ToList()).Set("memeInfoContainer", info.transform)
                .Set("memeName", Text("InfoName", info.transform)).Set("memeTypes", Text("InfoTypes", info.transform))
                .Set("memeSize", Text("InfoSize", info.transform)).Set("memeCost", Text("InfoCost", info.transform)).Set("memeTypesViews", typeViews);
        }
    }
}
