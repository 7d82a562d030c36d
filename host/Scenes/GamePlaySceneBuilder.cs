using System;
using SolneDex.Bubble;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Play;
using SolneDex.Bubble.Play.Anim;
using SolneDex.Bubble.Play.BubbleCtrl;
using SolneDex.Bubble.Play.Logic;
using SolneDex.Bubble.Widget;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The GamePlay scene: the game camera and background, the play world's roots, the walls, the shooter with its
    /// two slots and the aiming guide, the buckets, the board's managers and animations, one controller per bubble
    /// type, the pooled prefabs, the level-flow steps and the in-game top bar (score, star bar, target, pause).
    /// </summary>
    public static class GamePlaySceneBuilder
    {
        const int WallLayer = 20;
        // The bubble types the code and the levels name, each with its controller and graphic.
        static readonly BubbleType.Type[] s_bubbleTypes =
        {
            BubbleType.Type.RegularBubble, BubbleType.Type.GhostBubble, BubbleType.Type.IceBubble, BubbleType.Type.LightBubble,
            BubbleType.Type.SmallBombBubble, BubbleType.Type.BlackHoleBubble, BubbleType.Type.BombBubble, BubbleType.Type.Award3Bubble,
            BubbleType.Type.WindMillBubble, BubbleType.Type.EmptyBubble, BubbleType.Type.ColorRemoverBubble, BubbleType.Type.RainbowBubble,
            BubbleType.Type.FireBubble, BubbleType.Type.LavaBubble, BubbleType.Type.Grid1AnimalBubble, BubbleType.Type.Grid3AnimalBubble,
            BubbleType.Type.Grid7AnimalBubble, BubbleType.Type.DevilBubble,
        };
        // The in-game boosters of the side panel, in its order.
        static readonly GameItem.Type[] s_boosters =
        {
            GameItem.Type.FireBubble, GameItem.Type.BombBubble, GameItem.Type.LavaBubble, GameItem.Type.RainbowBuble, GameItem.Type.MagicBottle,
        };
        // Buckets from left to right: base score times multiplier.
        static readonly int[] s_bucketMultiply = { 2, 5, 10, 5, 2 };

        public static void Build()
        {
            // The project's physics settings: falling bubbles pass the board and the ammo.
            Physics2D.IgnoreLayerCollision(BubbleLayer.Hang, BubbleLayer.Attached);
            Physics2D.IgnoreLayerCollision(BubbleLayer.Hang, BubbleLayer.Ammo);

            Add<GameState>(Go("GameState"));
            Camera camera = Add<Camera>(Go("GameCamera"));
            camera.tag = "MainCamera";
            camera.transform.localPosition = new Vector3(0, 0, -10);
            // The UI camera sees what the game camera sees in portrait, so the target's place maps from one to the other.
            Camera uiCamera = Add<Camera>(Go("GameUICamera"));
            uiCamera.orthographicSize = 5.4f;
            uiCamera.enabled = false;

            GameObject bg = Go("Background");
            SpriteRenderer bgSprite = Add<SpriteRenderer>(bg);
            bgSprite.sprite = Resources.Load<Sprite>("GamePlay/Background");
            GamePlayBackground background = Add<GamePlayBackground>(bg, "_spriteRenderer", bgSprite);
            bg.transform.localPosition = new Vector3(0, 0, 10);

            GameObject root = Go("ObjectRoot");
            Transform translate = Go("Level", root.transform).transform;
            Transform bubbles = Go("Bubbles", translate).transform;
            Add<GameEnv>(Go("GameEnv"),
                "_objectRootTr", root.transform,
                "_translateObjectTr", translate,
                "_bubblesObjectTr", bubbles,
                "_effectRootTr", Go("Effects", root.transform).transform,
                "_hangRootTr", Go("Falling", root.transform).transform,
                "_particleRootTr", Go("Particles", root.transform).transform,
                "_targetObjectTr", Go("Target", root.transform).transform);

            GameObject managers = Go("GameManagers");
            Add<GameLevel>(managers);
            Add<BubbleManager>(managers, "m_gridSpaceUIPrefab", GridSpacePrefab());
            Add<GridSpaceVisibilityManager>(managers);
            Add<LevelModifyManager>(managers);
            Add<BubbleAnimationManager>(managers);
            Add<PlaySceneSettings>(managers);
            Add<GamePlayResource>(managers);
            Add<PoolablePrefabDB>(managers, "_poolableList", PoolablePrefabs());
            Add<GameFactory>(managers,
                "m_attachedAnimalEntityPrefab", Entity<AttachedAnimalEntity>("AttachedAnimal"),
                "m_particleLighteningEnergyPrefab", Particle("LightningEnergy"),
                "m_pointForcePrefab", Entity<PointForceEntity>("PointForce"),
                "m_particleBubbleMatchPrefab", Particle("BubbleMatch"),
                "m_particleLighteningExplodePrefab", Particle("LightningExplode"),
                "m_particleThunderPrefab", Particle("Thunder"),
                "m_particleCloudOffPrefab", Particle("CloudOff"));
            foreach (Type anim in new[] { typeof(MatchAnimation), typeof(AwardBubbleAnimation),
                typeof(ExplosionAnimation), typeof(LightAnimaton), typeof(WindmillMoveAnimation) })
            {
                managers.AddComponent(anim);
            }
            Add<DartAnimation>(managers, "m_darkPrefab", Entity<DartEntity>("Dart"));
            Add<LavaBubbleAnimation>(managers, "m_lavaEffectPrefab", LavaPrefab());
            GameObject ghost = Go("GhostEffect", managers.transform, false);
            Add<SpriteRenderer>(ghost).sprite = Resources.Load<Sprite>("GamePlay/Ghost");
            Add<GhostAnimation>(managers).m_effectRootTr = ghost.transform;

            GameObject controllers = Go("BubbleControllers");
            Add<BubbleControllerManager>(controllers);
            foreach (BubbleType.Type type in s_bubbleTypes)
            {
                var pattern = type == BubbleType.Type.Grid3AnimalBubble ? BubbleGroupPatternType.T3
                    : type == BubbleType.Type.Grid7AnimalBubble ? BubbleGroupPatternType.T7 : BubbleGroupPatternType.None;
                GameObject controller = Go(type.ToString(), controllers.transform);
                if (type == BubbleType.Type.RegularBubble)
                {
                    Add<BubbleCtrl_TintColor>(controller);
                }
                Add<BubbleController>(controller,
                    "m_bubbleType", type,
                    "m_groupPatternType", pattern,
                    "m_bubbleGraphPrefab", Engine.MakePrefab(() => BubblePrefab(type, pattern)).GetComponent<BubbleGraphic>());
            }

            GameObject logic = Go("Logic");
            Add<LogicManager>(logic);
            Add<GameLogicStart>(Go("StartLogic", logic.transform));
            Add<GameLogicWin>(Go("WinLogic", logic.transform));
            Add<GameLogicLose>(Go("LoseLogic", logic.transform));

            EnvColliderManager walls = BuildWalls();
            BubbleShooterManager shooter = BuildShooter();
            BuildBuckets();
            BuildCombo();
            GamePlayUIManager ui = BuildUI();
            Add<BoosterBarManager>(managers).m_rightBoosterBar = BuildBoosterBar(ui.transform);
            BuildBoosterShopBar(ui.transform);

            GameObject scene = Go("GamePlayScene");
            Add<HitGameMode>(scene, "_uiCamera", uiCamera);
            Add<GamePlayScene>(scene,
                "_bubbleFinder", Add<BubbleFinder>(managers),
                "_levelScroll", Add<LevelScroll>(managers),
                "_envCollider", walls,
                "_bubbleShooter", shooter,
                "_mainCamera", camera,
                "_bubbleTracker", Add<BubbleTracker>(managers),
                "_bubbleFountain", Add<BubbleFountain>(managers),
                "_comboTracker", Add<ComboTracker>(managers),
                "_scoreManager", Add<BubbleScoreManager>(managers),
                "_canvasRoot", ui.gameObject,
                "_background", background);
        }

        static EnvColliderManager BuildWalls()
        {
            GameObject go = Go("EnvCollider");
            WallEntity Wall(string name, EntityType.WallType type, bool bounce)
            {
                GameObject w = Go(name, go.transform);
                w.layer = WallLayer;
                return Add<WallEntity>(w, "_wallType", type, "_canBounce", bounce, "_edgeCollider2D", Add<EdgeCollider2D>(w),
                    "_bounceSoundType", SfxSoundType.Sfx_Wall_Bounce);
            }
            return Add<EnvColliderManager>(go,
                "_leftWall", Wall("LeftWall", EntityType.WallType.Left, true),
                "_rightWall", Wall("RightWall", EntityType.WallType.Right, true),
                "_roofWall", Wall("RoofWall", EntityType.WallType.Top, false));
        }

        /// <summary>
        /// The turret with the bubble to shoot on it and the next bubble down to its left, the shots-left count,
        /// and the aiming guide of pooled dots.
        /// </summary>
        static BubbleShooterManager BuildShooter()
        {
            GameObject go = Go("Shooter");
            GameObject turret = Go("Turret", go.transform);
            TurretBubbleSlot Slot(string name, BubbleSlotName order, Vector3 at, float scale)
            {
                GameObject s = Go(name, turret.transform);
                s.transform.localPosition = at;
                s.transform.localScale = Vector3.one * scale;
                return Add<TurretBubbleSlot>(s, "_order", order, "m_movingRootTr", go.transform);
            }
            TurretBubbleSlot first = Slot("FirstSlot", BubbleSlotName.First, Vector3.zero, 0.55f);
            TurretBubbleSlot second = Slot("SecondSlot", BubbleSlotName.Second, new Vector3(-1.2f, -0.5f), 0.45f);
            second.m_targetBubbleSlot = first;
            GameObject count = Go("ShotsLeft", turret.transform);
            count.transform.localPosition = new Vector3(1.2f, -0.5f);
            Add<UIBubbleQueueCount>(count, "_animation", Add<Animation>(count), "_queueCountText", Add<TextMeshPro>(count));
            GameObject barrel = Go("Barrel", turret.transform);
            Add<SpriteRenderer>(barrel).sprite = Resources.Load<Sprite>("GamePlay/Barrel");
            BubbleTurret bubbleTurret = Add<BubbleTurret>(turret, "_queueCount", count.GetComponent<UIBubbleQueueCount>(), "_barrelTr", barrel.transform);

            GameObject indicator = Go("ShooterIndicator");
            Add<ShooterIndicator>(indicator);
            GameObject dots = Go("Dots", indicator.transform, false);
            Add<KingShooterIndicatorDrawer>(Go("Drawer", indicator.transform),
                "pointDotMaterial", new Material((Shader)null),
                "dotRoot", dots,
                "m_shooterDotPrefab", Engine.MakePrefab(() =>
                {
                    GameObject dot = Go("Dot");
                    Add<SpriteRenderer>(dot).sprite = Resources.Load<Sprite>("GamePlay/Dot");
                    Add<ShooterDot>(dot);
                    return dot;
                }).GetComponent<ShooterDot>());

            return Add<BubbleShooterManager>(go, "_bubbleTurret", bubbleTurret, "_firstSlot", first, "_secondSlot", second);
        }

        /// <summary>
        /// The row of buckets across the bottom of the frame: each a trigger with its score label point and a rim on its
        /// left edge that falling bubbles bounce off.
        /// </summary>
        static void BuildBuckets()
        {
            const float width = 6.075f, height = 0.8f;
            GameObject go = Go("Buckets");
            float w = width / s_bucketMultiply.Length;
            for (int i = 0; i < s_bucketMultiply.Length; i++)
            {
                GameObject b = Go("Bucket" + (i + 1), go.transform);
                b.transform.localPosition = new Vector3(-width / 2 + w * (i + 0.5f), height / 2);
                var trigger = Add<BoxCollider2D>(b);
                trigger.isTrigger = true;
                trigger.size = new Vector2(w, height);
                Add<EdgeCollider2D>(b).points = new[] { new Vector2(-w / 2, -height / 2), new Vector2(-w / 2, height / 2) };
                GameObject point = Go("ScorePoint", b.transform);
                point.transform.localPosition = new Vector3(0, height);
                Add<BubbleCollector>(b,
                    "_scoreSpawnPoint", point,
                    "_baseScore", 10,
                    "_multiply", s_bucketMultiply[i],
                    "_bounceSoundType", SfxSoundType.Sfx_Bucket_Bounce,
                    "_plopSoundType", SfxSoundType.Sfx_Bucket_Plop,
                    "_indicatorScore", Add<TextMeshPro>(Go("Indicator", b.transform)));
            }
            Add<BucketCollectorManager>(go,
                "_scoreEntityPrefab", Engine.MakePrefab(() =>
                {
                    GameObject label = Go("BucketScore");
                    Add<BucketScoreEntity>(label, "_label", Add<TextMeshPro>(label));
                    return label;
                }).GetComponent<BucketScoreEntity>(),
                "_particleCollectPrefab", Particle("Collect"));
        }

        static void BuildCombo()
        {
            GameObject go = Go("Combo");
            GameObject banner = Go("ComboBanner", go.transform);
            SpriteRenderer sprite = Add<SpriteRenderer>(banner);
            sprite.sprite = Resources.Load<Sprite>("GamePlay/Combo");
            Add<UICombo>(go,
                "comboLabel", Add<TextMeshPro>(Go("ComboCount", banner.transform)),
                "comboSpriteRender", sprite,
                "_animation", Add<Animation>(banner),
                "m_uiRoot", banner.transform);
        }

        /// <summary>
        /// The in-game top bar: score, the star bar (fill mask and three stars), the target icon with its count and
        /// the pause button.
        /// </summary>
        static GamePlayUIManager BuildUI()
        {
            GameObject canvas = Ui("GamePlayCanvas");
            Canvas c = Add<Canvas>(canvas);
            Add<CanvasScaler>(canvas);
            GameObject bar = Ui("InGameTopBar", canvas.transform);
            KernelScene.Band(bar, 0.9f, 1);
            Add<HorizontalLayoutGroup>(bar);

            GameObject score = Ui("Score", bar.transform);
            UIScore uiScore = Add<UIScore>(score, "scoreText", Popups.Tmp("ScoreText", score.transform), "_animation", Add<Animation>(score));

            GameObject progress = Ui("StarBar", bar.transform);
            GameObject mask = Ui("Fill", progress.transform);
            var stars = new System.Collections.Generic.List<StarProgressBarStar>();
            for (int i = 0; i < 3; i++)
            {
                GameObject star = Ui("Star" + (i + 1), progress.transform);
                stars.Add(Add<StarProgressBarStar>(star, "_index", i, "imageToggle", Toggle("StarOn" + (i + 1), star.transform), "_starGameObject", star));
            }
            UIProgressBar uiProgress = Add<UIProgressBar>(progress,
                "_backgroundImage", Popups.Img("Background", progress.transform),
                "_starsList", stars,
                "_mask", Add<StarProgressBarMask>(mask, "_maskImage", Add<Image>(mask)));

            GameObject target = Ui("Target", bar.transform);
            UIGameTarget uiTarget = Add<UIGameTarget>(target,
                "_gameTypeIcon", Popups.Img("TargetIcon", target.transform),
                "_text", Popups.Tmp("TargetCount", target.transform),
                "_animation", Add<Animation>(target));

            UIInGameTopBar topBar = Add<UIInGameTopBar>(bar);
            topBar.m_labelScore = uiScore;
            topBar.m_progressBar = uiProgress;
            topBar.m_UItarget = uiTarget;
            topBar.m_pauseButton = Button("Pause", bar.transform, "Pause");
            return Add<GamePlayUIManager>(canvas, "_topBar", topBar, "_canvas", c);
        }

        /// <summary>
        /// The side panel of owned boosters: a container sliding in from the right edge, one slot a booster, each
        /// a button named after its item that shows the count.
        /// </summary>
        static UIBoosterBar3 BuildBoosterBar(Transform canvas)
        {
            GameObject bar = Ui("BoosterBar", canvas);
            GameObject container = Ui("Container", bar.transform);
            var rt = (RectTransform)container.transform;
            rt.anchorMin = new Vector2(1, 0.5f);
            rt.anchorMax = new Vector2(1, 0.5f);
            rt.pivot = new Vector2(0, 0.5f);
            Add<HorizontalLayoutGroup>(container);
            foreach (GameItem.Type type in s_boosters)
            {
                GameObject slot = Ui(type + "Slot", container.transform);
                Add<LayoutElement>(slot).preferredWidth = 80;
                GameObject booster = Ui(type.ToString(), slot.transform);
                Add<UIBooster3>(booster,
                    "m_itemType", type,
                    "m_button", Add<Button>(booster),
                    "m_image", Add<Image>(booster),
                    "m_count", Popups.Tmp("Count", booster.transform));
            }
            return Add<UIBoosterBar3>(bar);
        }

        /// <summary>
        /// The bar along the bottom with every booster, owned or not: a tap fires one, or offers it for coins
        /// when none is left.
        /// </summary>
        static void BuildBoosterShopBar(Transform canvas)
        {
            GameObject bar = Ui("BoosterShopBar", canvas);
            var rt = (RectTransform)bar.transform;
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.zero;
            rt.pivot = Vector2.zero;
            Add<HorizontalLayoutGroup>(bar);
            foreach (GameItem.Type type in s_boosters)
            {
                GameObject booster = Ui(type + "Booster", bar.transform);
                Add<LayoutElement>(booster).preferredWidth = 80;
                Image badge = Popups.Img("Badge", booster.transform);
                Add<UIBooster>(booster,
                    "_type", type,
                    "_backgroundImage", Add<Image>(booster),
                    "m_button", Add<Button>(booster),
                    "_itemImage", Popups.Img("Item", booster.transform),
                    "_countImageBg", badge,
                    "_countText", Popups.Tmp("Count", badge.transform),
                    "_blockImage", Popups.Img("Block", booster.transform));
            }
            Add<UIBoosterBar>(bar);
        }

        static LavaEffectEntity LavaPrefab()
        {
            return Engine.MakePrefab(() =>
            {
                GameObject go = Go("LavaEffect");
                Add<MeshFilter>(go);
                Add<LavaEffectEntity>(go,
                    "lavaTexList", new System.Collections.Generic.List<Texture2D> { Resources.Load<Texture2D>("GamePlay/Lava1"), Resources.Load<Texture2D>("GamePlay/Lava2") },
                    "_material", new Material((Shader)null),
                    "_duration", 0.5f,
                    "_torque", 1f,
                    "_force", 1f,
                    "_phsicsBody", Add<Rigidbody2D>(go),
                    "_dropDelay", 0.2f,
                    "_meshRender", Add<MeshRenderer>(go));
                return go;
            }).GetComponent<LavaEffectEntity>();
        }

        static GridSpaceContainer GridSpacePrefab()
        {
            return Engine.MakePrefab(() =>
            {
                GameObject go = Go("GridSpace");
                Add<BubbleAnchor>(go, "maxForce", 1000f, "frequencyHz", 4f, "dampingRatio", 0.5f);
                Add<GridSpaceContainer>(go);
                return go;
            }).GetComponent<GridSpaceContainer>();
        }

        static GameObject BubblePrefab(BubbleType.Type type, BubbleGroupPatternType pattern)
        {
            GameObject go = Go("Bubble");
            Add<SpriteRenderer>(go).sprite = Resources.Load<Sprite>("GamePlay/Bubbles/" + type);
            Add<CircleCollider2D>(go);
            // A group's body cells stop shots too: one collider a cell, a cell being one unit of the graphic.
            foreach (HexPoint p in BubbleUtility.GetPatternPoint(pattern) ?? new HexPoint[0])
            {
                if (p != HexPoint.Zero)
                {
                    GameObject cell = Go("Cell", go.transform);
                    cell.transform.localPosition = new Vector3(p.X + p.Y * 0.5f, p.Y * Mathf.Sqrt(3) / 2);
                    Add<CircleCollider2D>(cell);
                }
            }
            Add<BubbleGraphic>(go);
            return go;
        }

        static T Entity<T>(string name) where T : EntityBase
        {
            return Engine.MakePrefab(() =>
            {
                GameObject go = Go(name);
                Add<SpriteRenderer>(go).sprite = Resources.Load<Sprite>("GamePlay/" + name);
                Add<T>(go);
                return go;
            }).GetComponent<T>();
        }

        static ParticleEntity Particle(string name)
        {
            return Engine.MakePrefab(() =>
            {
                GameObject go = Go(name);
                Add<ParticleSystem>(Go("Particles", go.transform));
                Add<ParticleEntity>(go);
                return go;
            }).GetComponent<ParticleEntity>();
        }

        /// <summary>
        /// PoolablePrefabDB's list, in PrefabName's order.
        /// </summary>
        static EntityBase[] PoolablePrefabs()
        {
            var list = new EntityBase[Enum.GetValues(typeof(PrefabName)).Length];
            list[(int)PrefabName.AlphaPlane] = Engine.MakePrefab(() =>
            {
                GameObject go = Go("AlphaPlane");
                Add<AlphaPlane>(go, "m_spriteRender", Add<SpriteRenderer>(go));
                return go;
            }).GetComponent<AlphaPlane>();
            list[(int)PrefabName.AssimilateSkillEffect] = Engine.MakePrefab(() =>
            {
                GameObject go = Go("AssimilateSkillEffect");
                Add<AssimilateSkillEffectEntity>(go, "_animation", Add<Animation>(go));
                return go;
            }).GetComponent<AssimilateSkillEffectEntity>();
            list[(int)PrefabName.SfxSound] = Entity<SfxSoundEntity>("SfxSound");
            list[(int)PrefabName.AwardEffect] = Entity<AwardEffectEntity>("AwardEffect");
            list[(int)PrefabName.Balloon] = Engine.MakePrefab(() =>
            {
                GameObject go = Go("Balloon");
                Add<BalloonEntity>(go, "_spriteRender", Add<SpriteRenderer>(go), "_rigidBody2d", Add<Rigidbody2D>(go), "_constantForce", new Vector2(0, 12f));
                return go;
            }).GetComponent<BalloonEntity>();
            list[(int)PrefabName.VisualEffect_Award] = Engine.MakePrefab(() =>
            {
                GameObject go = Go("AwardVisualEffect");
                Add<AwardBubbleVisualEffect>(go, "_speed", 8f, "_speedVariant", 1f);
                return go;
            }).GetComponent<AwardBubbleVisualEffect>();
            list[(int)PrefabName.VisualEffect_Award10] = Engine.MakePrefab(() =>
            {
                GameObject go = Go("Award10VisualEffect");
                Add<Award10BubbleVisualEffect>(go, "_speed", 8f, "_speedVariant", 1f, "_spriteRender_10", Add<SpriteRenderer>(Go("Ten", go.transform)));
                return go;
            }).GetComponent<Award10BubbleVisualEffect>();
            list[(int)PrefabName.VisualEffect_Lightning] = Entity<LightningVisualEffect>("LightningVisualEffect");
            list[(int)PrefabName.SpineMouse] = Entity<EntityBase>("SpineMouse");
            list[(int)PrefabName.SpineRabbit] = Entity<EntityBase>("SpineRabbit");
            list[(int)PrefabName.SpineOwl] = Entity<EntityBase>("SpineOwl");
            list[(int)PrefabName.VisualEffect_Assimilate] = Entity<AssimilateVisualEffect>("AssimilateVisualEffect");
            list[(int)PrefabName.VisualEffect_Balloon] = Entity<BalloonVisualEffect>("BalloonVisualEffect");
            return list;
        }
    }
}
