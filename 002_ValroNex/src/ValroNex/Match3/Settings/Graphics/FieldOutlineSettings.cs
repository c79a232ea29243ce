/*
 * Holds the sprite sets for the field border and picks a sprite for each quarter piece. GetSprite
 * dispatches on the piece type to a lookup for that shape. Each lookup sends Inside and Water
 * quarters to the inner set and Outside quarters to the outer set, and returns null for any other
 * zone. Quarters with no piece get the empty sprite only when their zone is listed in fillZones.
 */
using System.Linq;
using UnityEngine;

namespace ValroNex.Match3.Settings.Graphics
{
    /// <summary>
    /// Lets the asset be created from the Unity editor's Create menu under the given file name and
    /// menu path.
    /// </summary>
    [CreateAssetMenu(fileName = "FieldOutlineSettings", menuName = "ValroNex/Match3/FieldOutline", order = 0)]
    [Discord.InjectableAsset(Discord.InjectableScope.ProjectLifetimeSingle, "View/FieldOutlineSettings", AssetBundle = "match3/base")]
    public class FieldOutlineSettings : BaseScriptableObject
    {
        /// <summary>
        /// Sprite set for pieces on Outside quarters.
        /// </summary>
        [SerializeField] private OutlineSet OuterSprites = null;
        /// <summary>
        /// Serves both Inside and Water quarters.
        /// </summary>
        [SerializeField] private OutlineSet InnerSprites = null;
        /// <summary>
        /// Returned for fill-zone quarters of type None and by GetEmptyRoadSprite.
        /// </summary>
        [SerializeField] private Sprite emptySprite = null;
        /// <summary>
        /// Zones whose blank quarters still get emptySprite; blank quarters in any other zone get
        /// null.
        /// </summary>
        [SerializeField] private CellOutlineZone[] fillZones = null;
        /// <summary>
        /// Handed out by GetBubbleZones; nothing else in this class reads it.
        /// </summary>
        [SerializeField] private CellOutlineZone[] bubbleZones = null;

        /// <summary>
        /// The three transition types also pass transDirection, so the chosen set can pick a
        /// joining piece; every other type goes by direction and zone alone.
        /// </summary>
        public Sprite GetSprite(CellOutlineData outline)
        {
            switch(outline.type)
            {
                case CellOutlineType.Side: return GetSideSprite(outline.direction, outline.position);
                case CellOutlineType.Angle: return GetAngleSprite(outline.direction, outline.position);
                case CellOutlineType.Outer: return GetOuterAngleSprite(outline.direction, outline.position);
                case CellOutlineType.AngleToSide: return GetAngleToSideSprite(outline.direction, outline.transDirection, outline.position);
                case CellOutlineType.OuterToSide: return GetOuterAngleToSideSprite(outline.direction, outline.transDirection, outline.position);
                case CellOutlineType.OuterToAngle: return GetOuterAngleToAngleSprite(outline.direction, outline.transDirection, outline.position);
                // None and any type not listed above land here. Contains is the LINQ array search,
                // so a zone matches by equality.
                default:
                    {
                        if (fillZones.Contains(outline.position))
                        {
                            return emptySprite;
                        }
                        else
                        {
                            return null;
                        }
                    }
            }
        }

        /// <summary>
        /// Returns the same sprite as the fill-zone case in GetSprite.
        /// </summary>
        public Sprite GetEmptyRoadSprite()
        {
            return emptySprite;
        }

        /// <summary>
        /// Water shares the inner set with Inside, so water edges use inner pieces; Uninitialize
        /// and any other zone give null.
        /// </summary>
        public Sprite GetSideSprite(Point dir, CellOutlineZone position)
        {
            switch(position)
            {
                case CellOutlineZone.Inside:
                case CellOutlineZone.Water:
                    return InnerSprites.GetSideSprite(dir);
                case CellOutlineZone.Outside:
                    return OuterSprites.GetSideSprite(dir);
                default: 
                    return null;
            }
        }

        public Sprite GetAngleSprite(Point dir, CellOutlineZone position)
        {
            switch (position)
            {
                case CellOutlineZone.Inside:
                case CellOutlineZone.Water:
                    return InnerSprites.GetAngleSprite(dir);
                case CellOutlineZone.Outside:
                    return OuterSprites.GetAngleSprite(dir);
                default:
                    return null;
            }
        }

        public Sprite GetOuterAngleSprite(Point dir, CellOutlineZone position)
        {
            switch (position)
            {
                case CellOutlineZone.Inside:
                case CellOutlineZone.Water:
                    return InnerSprites.GetOuterAngleSprite(dir);
                case CellOutlineZone.Outside:
                    return OuterSprites.GetOuterAngleSprite(dir);
                default:
                    return null;
            }
        }

        /// <summary>
        /// transDir is passed unchanged to the chosen set; the zone rule is the same as in the
        /// other lookups.
        /// </summary>
        public Sprite GetAngleToSideSprite(Point dir, Point transDir, CellOutlineZone position)
        {
            switch (position)
            {
                case CellOutlineZone.Inside:
                case CellOutlineZone.Water:
                    return InnerSprites.GetAngleToSideSprite(dir, transDir);
                case CellOutlineZone.Outside:
                    return OuterSprites.GetAngleToSideSprite(dir, transDir);
                default:
                    return null;
            }
        }

        public Sprite GetOuterAngleToSideSprite(Point dir, Point transDir, CellOutlineZone position)
        {
            switch (position)
            {
                case CellOutlineZone.Inside:
                case CellOutlineZone.Water:
                    return InnerSprites.GetOuterAngleToSideSprite(dir, transDir);
                case CellOutlineZone.Outside:
                    return OuterSprites.GetOuterAngleToSideSprite(dir, transDir);
                default:
                    return null;
            }
        }

        public Sprite GetOuterAngleToAngleSprite(Point dir, Point transDir, CellOutlineZone position)
        {
            switch (position)
            {
                case CellOutlineZone.Inside:
                case CellOutlineZone.Water:
                    return InnerSprites.GetOuterAngleToAngleSprite(dir, transDir);
                case CellOutlineZone.Outside:
                    return OuterSprites.GetOuterAngleToAngleSprite(dir, transDir);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns the serialized array itself, so a caller that changes its elements changes this
        /// asset's data.
        /// </summary>
        public CellOutlineZone[] GetBubbleZones()
        {
            return bubbleZones;
        }
    }
}
