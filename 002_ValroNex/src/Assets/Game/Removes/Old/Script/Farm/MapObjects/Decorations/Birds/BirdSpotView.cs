/*
 * A Spot is a landing point for birds. It carries an area name and a SpotType, and it records
 * whether a bird holds it. On Awake it copies the serialized free flag into IsFree. It then
 * indexes its child SpotBezier paths by their target spot, so GetBezierToSpot can return the
 * flight path to another spot.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValroNex.Farm.MapObjects.Decorations.Birds
{
    public enum SpotType
    {
        First,
        Second,
        Third,
        Fourth,
        Fifth
    }
    public class Spot : BaseMonoBehaviour
    {
        [SerializeField] private string area;
        [SerializeField] private SpotType type;
        [SerializeField] private bool isFree = true;

        public string Area { get { return area; } }
        public SpotType Type { get { return type; } }
        public Vector3 Position { get {return transform.position; } }
        public bool IsFree { get; set; }

        void Awake()
        {
            // IsFree is the flag used at runtime; the serialized isFree only seeds it here, and
            // later changes to IsFree are not written back.
            this.IsFree = this.isFree;

            this.SetBeziers();
        }

        public void SetBeziers()
        {
            beziers.Clear();

            var childBeziers = GetComponentsInChildren<SpotBezier>();
            foreach (var bezier in childBeziers)
            {
                // Add throws on a repeated key, so each child bezier must lead to a different
                // target spot.
                this.beziers.Add(bezier.TargetSpot, bezier);
            }
        }

        Dictionary<Spot, SpotBezier> beziers = new Dictionary<Spot, SpotBezier>();

        public SpotBezier GetBezierToSpot(Spot nextSpot)
        {
            if (this.beziers.ContainsKey(nextSpot))
            {
                return this.beziers[nextSpot];
            }

            // Null means no child bezier of this spot leads to nextSpot.
            return null;
        }

    }
}
