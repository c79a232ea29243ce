using System.Linq;
using DG.Tweening;
using Discord;
using ValroNex.Wishes;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.UI
{
    public class ResourcesIconScreen : BaseMonoBehaviour
    {
        [Dependency] protected ResourceIcons resourceIcons;

        public GameObject Target { get; set; }

        public void Init(Resource resource)
        {
            BuildUp();
            var image = GetComponentInChildren<Image>();
            if (image != null)
                image.sprite = resourceIcons.GetSprite(resource);
        }

        public void FlyIn(Vector3[] path, float length, Ease ease)
        {
            if (path.Length > 0)
                transform.DOLocalMove(path.Last(), length).SetEase(ease);
        }

        public void FlyOut(GameObject target)
        {
            var tween = target != null ? transform.DOMove(target.transform.position, 0.5f) : transform.DOScale(0f, 0.5f);
            tween.OnComplete(() => Destroy(gameObject));
        }
    }
}
