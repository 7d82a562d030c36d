/*
 * Creates bubble entities, bubble graphics and effects for a level. Awake finds the gameplay
 * resource if none is assigned and builds a table of bubble controllers, indexed by bubble type
 * and taken from the children of the BubbleControllerManager. CreateDefaultPoolFromLevel fills
 * object pools whose sizes depend on what the level contains, as read from BubbleTracker counts,
 * the game mode and the target type. Entity creation takes a pooled BubbleEntity and lets the
 * controller for the requested type set it up. Ammo also gets its UI.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace SolneDex.Bubble.Play {
    public class GameFactory : MonoBehaviour {
        public GamePlayResource m_resource;

        private BubbleController[] m_bubbleControllers;

        public ObjectPool<BubbleEntity> m_regularBubblePool;

        public AttachedAnimalEntity m_attachedAnimalEntityPrefab;
        public ParticleEntity m_particleLighteningEnergyPrefab;
        public PointForceEntity m_pointForcePrefab;
        public ParticleEntity m_particleBubbleMatchPrefab;
        public ParticleEntity m_particleLighteningExplodePrefab;
        public ParticleEntity m_particleThunderPrefab;
        public ParticleEntity m_particleCloudOffPrefab;

        void Awake() {
            m_regularBubblePool = new ObjectPool<BubbleEntity>();
            if (m_resource == null) {
                m_resource = ObjectExtension.FindObjectOfTypeInCache<GamePlayResource>(this);
            }
            // The controller table is filled in Awake. It must be ready before any pool or create
            // call, since all of them index into it.
            SetupBubbleController();
        }

        public void CreateDefaultPoolFromLevel() {
            // Regular bubble graphics and the alpha plane get pools in every level. The pools that
            // follow are added only when the level uses the matching bubble type, mode or target.
            GetBubbleControllerByBubbleType(BubbleType.Type.RegularBubble).m_bubbleGraphPrefab.CreatePool(100, 10);
            PoolablePrefabDB.GetPrefabByName(PrefabName.AlphaPlane).CreatePool(2, 0);

            var bubbleTracker = CachedMonoBehavior<BubbleTracker>.Instance;
            if (bubbleTracker.GetCount(BubbleType.Type.Award3Bubble) > 0) {
                PoolablePrefabDB.GetPrefabByName(PrefabName.VisualEffect_Award).CreatePool(2, 0);
                PoolablePrefabDB.GetPrefabByName(PrefabName.AwardEffect).CreatePool(6, 0);
            }
            if (bubbleTracker.GetCount(BubbleType.Type.Grid1AnimalBubble) > 0) {
                PoolablePrefabDB.GetPrefabByName(PrefabName.SpineMouse).CreatePool(5, 0);
            }
            if (bubbleTracker.GetCount(BubbleType.Type.Grid3AnimalBubble) > 0) {
                GetBubbleControllerByBubbleType(BubbleType.Type.Grid3AnimalBubble).m_bubbleGraphPrefab.CreatePool(5, 0);
                PoolablePrefabDB.GetPrefabByName(PrefabName.SpineRabbit).CreatePool(5, 0);
            }

            if (bubbleTracker.GetCount(BubbleType.Type.Grid7AnimalBubble) > 0) {
                GetBubbleControllerByBubbleType(BubbleType.Type.Grid7AnimalBubble).m_bubbleGraphPrefab.CreatePool(5, 0);
                PoolablePrefabDB.GetPrefabByName(PrefabName.SpineOwl).CreatePool(5, 0);
            }

            if (bubbleTracker.GetCount(BubbleType.Type.BlackHoleBubble) > 0) {
                GetBubbleControllerByBubbleType(BubbleType.Type.BlackHoleBubble).m_bubbleGraphPrefab.CreatePool(5, 0);
            }

            // Ghost bubble graphics get a pool only in the wheel game mode.
            if (ObjectExtension.FindObjectOfTypeInCache<GameMode>(this).m_modeType == GameModeType.WHEEL) {
                GetBubbleControllerByBubbleType(BubbleType.Type.GhostBubble).m_bubbleGraphPrefab.CreatePool(1, 0);
            }

            if (ObjectExtension.FindObjectOfTypeInCache<BaseGameTarget>(this).m_type == TargetType.SaveAnimal) {
                m_attachedAnimalEntityPrefab.CreatePool(5, 5);
            }

            m_particleBubbleMatchPrefab.CreatePool(20, 20);
            // Lightning effects are pooled once per light bubble. A level with 4 light bubbles
            // gets pools of 4 for the energy, explode and thunder particles.
            int lightBubbleCount = bubbleTracker.GetCount(BubbleType.Type.LightBubble);
            if (lightBubbleCount > 0) {
                m_particleLighteningEnergyPrefab.CreatePool(lightBubbleCount, 0);
                m_particleLighteningExplodePrefab.CreatePool(lightBubbleCount, 0);
                m_particleThunderPrefab.CreatePool(lightBubbleCount, 0);
            }

            // Only the cloud-off particle may be left unassigned. The other prefabs used here are
            // read without null checks.
            if (m_particleCloudOffPrefab != null) {
                m_particleCloudOffPrefab.CreatePool(5, 5);
            }
            m_pointForcePrefab.CreatePool(2, 2);
        }

        public BubbleGraphic CreateBubbleGraphic(BubbleEntity entity) {
            return entity.m_bubbleCtrl.m_bubbleGraphPrefab.SpawnEntity<BubbleGraphic>();
        }

        public BubbleEntity CreateBubbleEntity(BubbleType.Type bubbleType, BubbleColor.Color color, BubbleAttrFlagType flagType) {
            BubbleController ctrl = GetBubbleControllerByBubbleType(bubbleType);
            if (ctrl == null) {
                Debug.LogErrorFormat("Cannot get bubble controller for bubbleType {0}", bubbleType);
                return null;
            }
            // The pooled entity is taken only after the controller lookup succeeds, so an unknown
            // type takes nothing from the pool.
            BubbleEntity entiry = m_regularBubblePool.Get();
            return ctrl.CreateBubbleEntity(entiry, color, flagType);
        }

        /// <summary>
        /// Works like CreateBubbleEntity, then has the resulting entity build its UI.
        /// </summary>
        public BubbleEntity CreateBubbleAmmo(BubbleType.Type bubbleType, BubbleColor.Color color, BubbleAttrFlagType flagType) {
            var entity = this.CreateBubbleEntity(bubbleType, color, flagType);
            entity.CreateBubbleUI();
            return entity;
        }

        #region test

        internal EntityBase CreateEntity(PrefabName entityType) {
            return this.CreateEntity<EntityBase>(entityType);
        }

        /// <summary>
        /// Looks up a poolable prefab by name and spawns it as an EntityBase. It then returns that
        /// object's component of type T, which Unity gives as null when the object has no such
        /// component.
        /// </summary>
        internal T CreateEntity<T>(PrefabName entityType) where T : EntityBase {
            var prefab = PoolablePrefabDB.GetPrefabByName(entityType);
            if (prefab == null) {
                Debug.LogError("Cannot get prefab for " + entityType);
                return null;
            }
            var poolable = prefab.SpawnEntity<EntityBase>();
            return poolable.GetComponent<T>();
        }

        #endregion

        /// <summary>
        /// The enum's integer value is used directly as the array index. A type with no controller
        /// in the hierarchy yields null.
        /// </summary>
        public BubbleController GetBubbleControllerByBubbleType(BubbleType.Type type) {
            return m_bubbleControllers[(int)type];
        }

        private void SetupBubbleController() {
            // The table holds indexes 0 to 104. When two controllers share a type, the one found
            // later overwrites the earlier one.
            m_bubbleControllers = new BubbleController[105];
            BubbleController[] controllers = CachedMonoBehavior<BubbleControllerManager>.Instance.GetComponentsInChildren<BubbleController>();
            foreach (var c in controllers) {
                m_bubbleControllers[(int)c.m_bubbleType] = c;
            }
        }

    }
}
