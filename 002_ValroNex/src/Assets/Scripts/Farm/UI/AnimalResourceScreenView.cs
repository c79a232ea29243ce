/*
 * Shows a flying resource icon on the main UI canvas. Init picks which icon child is visible for a
 * resource, and MoveFrom moves the object between two world points in canvas space while shrinking
 * it to nothing, then returns it to the object pool. Init must run before MoveFrom, because
 * BuildUp there fills the injected pool that the completion callback uses.
 */
using DG.Tweening;
using ValroNex.GameObjectPooling;
using ValroNex.Wishes;
using ValroNex.Inventories;
using UnityDI;
using UnityEngine;

namespace ValroNex.Farm.UI
{
    public class AnimalResourceScreenView : BaseMonoBehaviour
    {
        [Dependency]
        protected GameObjectPool objectPool;
        [Dependency]
        protected ResourceInventoryController inventory;

        [SerializeField] private GameObject AppleObject;
        [SerializeField] private GameObject ChamomileObject;
        [SerializeField] private GameObject DropObject;
        [SerializeField] private GameObject PearObject;
        [SerializeField] private GameObject BlueberryObject;
        [SerializeField] private GameObject PeaObject;
        [SerializeField] private GameObject CombObject;
        [SerializeField] private GameObject MaracasObject;
        [SerializeField] private GameObject BallObject;
        [SerializeField] private GameObject SpongeObject;
        [SerializeField] private GameObject ToolboxObject;

        private Resource currentType;

        /// <summary>
        /// Each icon is turned on only when the given resource matches its comparison and turned
        /// off otherwise, so icons left on from an earlier pooled use are switched off; a resource
        /// that matches none leaves all icons hidden.
        /// </summary>
        public void Init(Resource resourceType)
        {
            BuildUp();

            currentType = resourceType;

            AppleObject.SetActive(resourceType == Resource.Apple);
            ChamomileObject.SetActive(resourceType == Resource.Chamomile);
            DropObject.SetActive(resourceType == Resource.Drop);
            PearObject.SetActive(resourceType == Resource.Carrot);
            BlueberryObject.SetActive(resourceType == Resource.Blueberry);
            PeaObject.SetActive(resourceType == Resource.Pea);
            CombObject.SetActive(resourceType == Resource.Comb);
            MaracasObject.SetActive(resourceType == Resource.Maracas);
            BallObject.SetActive(resourceType == Resource.Ball);
            SpongeObject.SetActive(resourceType == Resource.Sponge);
            ToolboxObject.SetActive(resourceType == Resource.Toolbox);
        }

        public void MoveFrom(Vector3 from, Vector3 to)
        {
            var canvas = GameObject.FindGameObjectWithTag("MainCanvas");
            var area = canvas.GetComponent<RectTransform>();
            var coinParent = canvas.transform.Find("CoinScreenParent");
            var cam = UnityEngine.Camera.main;

            // Parenting with worldPositionStays false keeps the old local values, which are
            // overwritten below; if CoinScreenParent is missing, the canvas itself becomes the
            // parent.
            transform.SetParent(coinParent == null ? canvas.transform : coinParent, false);

            Vector2 start = cam.WorldToScreenPoint(from);
            Vector2 end = cam.WorldToScreenPoint(to);

            RectTransformUtility.ScreenPointToLocalPointInRectangle(area, start, cam, out start);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(area, end, cam, out end);

            var currentRect = GetComponent<RectTransform>();

            // The tween below ends at scale zero, so a pooled instance that is reused must be
            // reset to full size and zero rotation before it starts.
            currentRect.localScale = Vector3.one;
            currentRect.localPosition = start;

            transform.localEulerAngles = Vector3.zero;

            var seq = DOTween.Sequence();

            // Join makes the move and the shrink run together over the same second rather than one
            // after the other.
            seq.Join(transform.DOLocalMove(end, 1f));
            seq.Join(transform.DOScale(0f, 1f));

            seq.OnComplete(() => objectPool.Put(gameObject));
        }
    }
}
