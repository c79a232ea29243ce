/*
 * Creates and removes the visual objects of a match-3 field: cells, chips, portals, teleports,
 * hidden objects, outlines, waves and more. Each is taken from a shared object pool by string key
 * and parented to a container for its layer. SetFieldGrid must be called before any Instantiate
 * method, because each one places its object through the grid's field-to-local conversion. Objects
 * are tracked in instances, and chip and cell views in their own lists. Just before the next scene
 * loads, every tracked view is deinitialized and every tracked object goes back to the pool. It
 * also scales the field root to fit both the field size and the screen aspect.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityDI;
using ValroNex.GameObjectPooling;
using ValroNex.Match3.Settings.Graphics;
using ValroNex.Match3.View.Cell;
using ValroNex.Match3.View.Chip;
using ValroNex.SceneLoading;

namespace ValroNex.Match3.View
{
    public class FieldConstructor : BaseMonoBehaviour
    {
        [Dependency]
        protected GameObjectPool gameObjectPool;

        [Dependency]
        protected SceneLoader sceneLoader;

        [SerializeField]
        private Transform containerRoot;

        [Header("Containers: ")]
        [SerializeField]
        private Transform cellContainer;
        [SerializeField]
        private Transform hiddenObjectsContainer;
        [SerializeField]
        private Transform roadContainer;
        [SerializeField]
        private Transform portalContainer;
        [SerializeField]
        private Transform chipContainer;
        [SerializeField]
        private Transform outlineContainer;
        [SerializeField]
        private Transform backgroundContainer;

        [SerializeField]
        private ScaleOption defaultFieldScale;

        /// <summary>
        /// Set by SetFieldGrid; null until then.
        /// </summary>
        private FieldGrid grid;
        /// <summary>
        /// Reference values for scaling. Fields no larger than FieldSize keep FieldScale unchanged.
        /// Screens at least as wide, relative to their height, as ScreenSize need no extra
        /// shrinking.
        /// </summary>
        [System.Serializable]
        public class ScaleOption {
            [SerializeField]
            private Point fieldSize;
            public Point FieldSize { get { return fieldSize; } }
            [SerializeField]
            private Vector3 fieldScale;
            public Vector3 FieldScale { get { return fieldScale; } }
            [SerializeField]
            private Vector2 screenSize;
            public Vector2 ScreenSize { get { return screenSize; } }
        }

        /// <summary>
        /// Every pooled object this constructor has handed out and still owns. Emptied on scene
        /// change, or item by item through DestroyGameObject.
        /// </summary>
        readonly List<GameObject> instances = new List<GameObject>();

        /// <summary>
        /// Views that need Deinitialize before their objects go back to the pool; the same holds
        /// for cellViews.
        /// </summary>
        readonly List<View.Chip.ChipView> chipViews = new List<View.Chip.ChipView>();

        readonly List<View.Cell.CellView> cellViews = new List<View.Cell.CellView>();

        private void Awake()
        {

            // BuildUp runs first because sceneLoader and gameObjectPool are [Dependency] fields
            // used from here on.
            BuildUp();
            sceneLoader.BeforeSceneWillLoad += this.PutAllInstancesIntoObjectPool;
        }

        private void PutAllInstancesIntoObjectPool(string sceneName) {
            // Unsubscribes at once, so the handler runs for one scene load only.
            sceneLoader.BeforeSceneWillLoad -= this.PutAllInstancesIntoObjectPool;
            // Views are deinitialized before their game objects are put into the pool.
            foreach (var chip in chipViews) {
                chip.Deinitialize();
            }
            chipViews.Clear();
            foreach (var cell in cellViews)
            {
                cell.Deinitialize();
            }
            cellViews.Clear();
            instances.ForEach(gameObjectPool.Put);
            instances.Clear();
        }

        public void SetFieldGrid(FieldGrid grid)
        {
            this.grid = grid;
        }

        private void DestroyGameObject(GameObject gameObject)
        {
             // Returns the object to the pool and drops it from tracking. An object that was never
             // tracked is still pooled.
             gameObjectPool.Put(gameObject);
             instances.Remove(gameObject);
        }

        public Transform Container
        {
            get { return containerRoot; }
        }

        public SpawnView InstantiateVisualPortal(Point position)
        {
            // Every instantiate method follows the same pattern: take the object by key under its
            // layer container, place it at the grid position, track it in instances, and return
            // the component.
            GameObject portal = gameObjectPool.Get("portal", portalContainer);
            portal.transform.localPosition = (Vector3)grid.FieldToLocal(position);
            this.instances.Add(portal);
            return portal.GetComponent<SpawnView>();
        }

        public Teleport InstantiateTeleportEntrance(Point position)
        {
            GameObject teleportEntrance = gameObjectPool.Get("teleportEntrance", portalContainer);
            teleportEntrance.transform.localPosition = (Vector3)grid.FieldToLocal(position);
            this.instances.Add(teleportEntrance);
            return teleportEntrance.GetComponent<Teleport>();
        }

        public Teleport InstantiateTeleportExit(Point position)
        {
            GameObject teleportExit = gameObjectPool.Get("teleportExit", portalContainer);
            teleportExit.transform.localPosition = (Vector3)grid.FieldToLocal(position);
            this.instances.Add(teleportExit);
            return teleportExit.GetComponent<Teleport>();
        }

        /// <summary>
        /// Lilies go under roadContainer, not cellContainer, but they are tracked as cell views
        /// like ordinary cells.
        /// </summary>
        internal CellView InstantiateLily(Point position) {
            GameObject lily = gameObjectPool.Get("lily", roadContainer);
            lily.transform.localPosition = (Vector3)grid.FieldToLocal(position);
            this.instances.Add(lily);
            CellView cellView = lily.GetComponent<CellView>();
            this.cellViews.Add(cellView);
            return cellView;
        }

        public CellView InstantiateCell(Point position)
        {
            GameObject cell = gameObjectPool.Get("cell", cellContainer);
            cell.transform.localPosition = (Vector3)grid.FieldToLocal(position);
            this.instances.Add(cell);
            CellView cellView = cell.GetComponent<CellView>();
            this.cellViews.Add(cellView);
            return cellView;
        }

        public View.Chip.ChipView InstantiateSimpleChip(Point position)
        {
            return InstantiateChipFromPool("chip", position);
        }

        public View.Chip.ChipView InstantiateDropItem(Point position)
        {
            return InstantiateChipFromPool("dropItem", position);
        }

        public View.Chip.ChipView InstantiateMovingBox(Point position)
        {
            return InstantiateChipFromPool("movingBox", position);
        }

        public View.Chip.ChipView InstantiateSecondMovingBox(Point position)
        {
            return InstantiateChipFromPool("movingBox2", position);
        }

        public View.Chip.ChipView InstantiateMovesChip(Point position)
        {
            return InstantiateChipFromPool("movesChip", position);
        }

        public View.Chip.ChipView InstantiateExtraGoalChip(Point position)
        {
            return InstantiateChipFromPool("extraResource", position);
        }
 
        /// <summary>
        /// Shared by all chip variants. The key picks the prefab, for example "movingBox2" for
        /// InstantiateSecondMovingBox, and every chip goes under chipContainer.
        /// </summary>
        private View.Chip.ChipView InstantiateChipFromPool(string key, Point position)
        {
            GameObject instance = gameObjectPool.Get(key, chipContainer);
            instance.transform.localPosition = (Vector3)grid.FieldToLocal(position);
            instances.Add(instance);
            View.Chip.ChipView chipView = instance.GetComponent<View.Chip.ChipView>();
            chipViews.Add(chipView);
            return chipView;
        }


        public void DestroyChip(View.Chip.ChipView chipView)
        {
            // The order is: deinitialize and untrack the view, pool its object, then release any
            // barrier that its animation queue still refers to.
            chipView.Deinitialize();
            chipViews.Remove(chipView);
            DestroyGameObject(chipView.gameObject);

            // A null barrier means the chip had none, and nothing more is done.
            BarrierComponent barrier = chipView.AnimationQueue.Barrier;
            if (barrier != null)
            {
                DestroyBarrier(barrier);
            }
        }

        public HiddenObject InstantiateHiddenObject(Point leftTopAngle, Point rightBottomAngle)
        {
            GameObject instance = gameObjectPool.Get("hiddenObject", hiddenObjectsContainer);

            // Midpoint of the two corner cells. If the corners map to (0,0) and (2,-2), the object
            // sits at (1,-1).
            Vector3 shiftCell = (Vector3)((grid.FieldToLocal(leftTopAngle) + grid.FieldToLocal(rightBottomAngle)) / 2f);
            instance.transform.localPosition = shiftCell;
            instances.Add(instance);
            HiddenObject hiddenObject = instance.GetComponent<HiddenObject>();
            return hiddenObject;
        }

        public void DestroyHiddenObject(HiddenObject hiddenObject)
        {
            // The HiddenObject is cast to MonoBehaviour to reach its game object.
            this.DestroyGameObject((hiddenObject as MonoBehaviour).gameObject);
        }

        public void InstantiateBackground() {
            GameObject backgroundObject = gameObjectPool.Get("background", backgroundContainer);
            instances.Add(backgroundObject);
            Background background = backgroundObject.GetComponent<Background>();
            // Initialize runs right after the object is taken from the pool, so a reused
            // background is set up again each time.
            background.Initialize();
        }

        public void InstantiateOutlineTile(CellOutline outline) {
            // Outlines with an unset or zero offset, or with no sprite, are skipped; nothing is
            // placed or tracked for them.
            if (outline.offset != Point.Default && 
                outline.offset != Point.Zero &&
                outline.sprite != null
            ) {
                GameObject outLineTile = gameObjectPool.Get("outline", roadContainer);
                outLineTile.GetComponent<SpriteRenderer>().sprite = outline.sprite;
                outLineTile.transform.localPosition = (Vector3)grid.FieldToLocal(outline.position);

                float cellSize = FieldGrid.CellSize;
                Vector3 offset = new Vector3(cellSize, cellSize, 0.0f);

                // The x shift comes from outline.offset.y and the y shift from the negated
                // outline.offset.x, each a quarter of a cell. An offset of (1,0) moves the tile
                // down by 0.25·cellSize; (0,-1) moves it left by 0.25·cellSize.
                offset.x *= outline.offset.y * 0.25f;
                offset.y *= -outline.offset.x * 0.25f;
                outLineTile.transform.localPosition += offset;
                
                instances.Add(outLineTile);
            }
        }

        public void InstantiateBubble(Point point) {
            GameObject gameObject = gameObjectPool.Get("bubble", roadContainer);
            gameObject.transform.localPosition = (Vector3)grid.FieldToLocal(point);
        }

        public void InstantiateWave(Point point, Direction direction)
        {
            GameObject gameObject = gameObjectPool.Get("wave", roadContainer);
            gameObject.transform.localPosition = (Vector3)grid.FieldToLocal(point);
            // Up flips the wave 180° about the x axis, Left turns it -90° about z, and Right +90°.
            // Any other direction keeps the rotation the pooled object already has.
            switch (direction)
            {
                case Direction.Up:
                    gameObject.transform.localRotation = Quaternion.Euler(Vector3.right * 180.0f);
                    break;
                case Direction.Left:
                    gameObject.transform.localRotation = Quaternion.Euler(Vector3.forward * -90.0f);
                    break;
                case Direction.Right:
                    gameObject.transform.localRotation = Quaternion.Euler(Vector3.forward * 90.0f);
                    break;
            }
        }

        public ObstacleView InstantiateObstacle(Obstacle obs, CellSettings cellSettings)
        {
            GameObject prefab = cellSettings.GetObstaclePrefab(obs);
            // The pool key is the name of the prefab that the cell settings pick for this
            // obstacle. The object is placed halfway between the local positions of Begin and End.
            GameObject instance = gameObjectPool.Get(prefab.name, cellContainer);
            Vector3 start = (Vector3)grid.FieldToLocal(obs.Begin);
            Vector3 finish = (Vector3)grid.FieldToLocal(obs.End);
            instance.transform.localPosition = start + (finish - start) / 2f;
            return instance.GetComponent<ObstacleView>();
        }

        public void DestroyBarrier(BarrierComponent barrier)
        {
            // Reset runs before the object goes back into the pool.
            barrier.Reset();
            DestroyGameObject(barrier.gameObject);
        }

        public void ScaleContentByFieldSize(ValroNex.Match3.Field field)
        {
            // The final scale is the field-size factor times the screen-aspect factor. For
            // example, 0.9 from field size and 0.8 from the screen give a uniform 0.72.
            Vector3 fieldScaleByFieldSize = this.CalculateScaleByFieldSize(field);
            float fieldScaleByScreenSize = ScaleContentByScreenSize();
            fieldScaleByFieldSize *= fieldScaleByScreenSize;
            this.containerRoot.localScale = fieldScaleByFieldSize;
        }

        private Vector3 CalculateScaleByFieldSize(ValroNex.Match3.Field field)
        {
            Vector3 fieldScaleByFieldSize = Vector3.one;
            Point fsize = field.Size;
            var os = this.defaultFieldScale.FieldSize;
            var ns = this.defaultFieldScale.FieldScale;
            // Checked for each of the first two axes. A field no larger than the reference gets
            // the reference scale; a larger one shrinks in proportion. With reference size 9,
            // scale 1 and a field of 10, the result is 1 / 10 * 9 = 0.9.
            for (int i = 0; i < 2; ++i) {
                if (fsize[i] <= os[i]) {
                    fieldScaleByFieldSize[i] = ns[i];
                }
                else {
                    fieldScaleByFieldSize[i] = ns[i] / fsize[i] * os[i];
                }
            }
            // The smaller factor is used on all three axes, so the field scales evenly; 0.9 and 1
            // give (0.9, 0.9, 0.9).
            float minComp = Mathf.Min(fieldScaleByFieldSize[0], fieldScaleByFieldSize[1]);
            for (int i = 0; i < 3; ++i) {
                fieldScaleByFieldSize[i] = minComp;
            }
            return fieldScaleByFieldSize;
        }

        public float ScaleContentByScreenSize()
        {
            float fieldScaleByScreenSize = 1.0f;
            Vector2 sc = CameraUtils.GetGameSize();
            var maxAspectMet = this.defaultFieldScale.ScreenSize;
            float maxAspect = maxAspectMet.x / maxAspectMet.y;
            float currentAspect = sc.x / sc.y;
            // Screens at least as wide, relative to their height, as ScreenSize keep a factor of
            // 1; narrower ones shrink by the ratio of the two aspects. With ScreenSize (9,16) the
            // aspect is 0.5625. A 1080x1920 screen gives 1. A 1080x2340 screen gives about 0.4615
            // / 0.5625 ≈ 0.82. A 3:4 screen gives 1.33, which is clamped to 1.
            fieldScaleByScreenSize = Mathf.Clamp(currentAspect / maxAspect, 0f, 1f);
            return fieldScaleByScreenSize;
        }
    }
}
