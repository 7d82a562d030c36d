/*
 * Holds one bubble kind's settings as a ScriptableObject asset. The values come from serialized
 * fields and are read through getter-only properties, so nothing here changes them at run time.
 * getFixedBodyPoint turns bodyPointIndex into one of three fixed arrays of HexPoint offsets: 1
 * gives the centre alone, 3 adds the south-west and south-east neighbours, and 7 adds all six
 * neighbours. Any other value gives null.
 */
using UnityEngine;

namespace SolneDex.Bubble
{
    public class BubbleEntityData:ScriptableObject
    {

        [SerializeField]
        BubbleType.Type _bubbleType;


        [SerializeField]
        BubbleColor.Color _bubbleColor;


        [SerializeField]
        Color _realColor;

        [SerializeField]
        bool _isSpecialAmmo;

        [SerializeField]
        bool _shootable;

        [SerializeField]
        bool _canShakeByHit;
        
        [SerializeField]
        int bodyPointIndex;

        [SerializeField]
        Vector2 _heightBounds;



        [SerializeField]
        int _defaultHealth;

        [SerializeField]
        bool _invincible;

        [SerializeField]
        Sprite _inventorySprite;


        #region properties
        public BubbleType.Type bubbleType
        {
            get
            {
                return _bubbleType;
            }
        }

        public BubbleColor.Color bubbleColor
        {
            get
            {
                return _bubbleColor;
            }
        }

        public Color realColor
        {
            get
            {
                return _realColor;
            }
        }

        public bool IsSpecialAmmo
        {
            get
            {
                return _isSpecialAmmo;
            }
        }

        public bool shootable
        {
            get
            {
                return _shootable;
            }
        }

        public bool canShakeByHit
        {
            get
            {
                return _canShakeByHit;
            }
        }

        public Vector2 HeightBounds
        {
            get
            {
                return _heightBounds;
            }
        }

        /// <summary>
        /// The arrays are static and returned without copying. Every asset with the same index
        /// shares them, so a caller that writes an element changes it for all.
        /// </summary>
        private static readonly HexPoint[] fixedBodyPoint1 = new HexPoint[] { HexPoint.Zero };
        private static readonly HexPoint[] fixedBodyPoint3 = new HexPoint[] { HexPoint.Zero, HexPoint.SouthWest, HexPoint.SouthEast};
        private static readonly HexPoint[] fixedBodyPoint7 = new HexPoint[] { HexPoint.Zero,HexPoint.West, HexPoint.SouthWest, HexPoint.SouthEast,HexPoint.East, HexPoint.NorthEast, HexPoint.NorthWest};

        internal HexPoint[] getFixedBodyPoint()
        {
            // The selector is the number of points, not a list position, so values such as 0 or 2
            // fall through to null.
            switch (bodyPointIndex)
            {
                case 1: return GetFixedBodyPoint1();
                case 3: return GetFixedBodyPoint3();
                case 7: return GetFixedBodyPoint7();
            }
            return null;
        }

        internal HexPoint[] GetFixedBodyPoint1()
        {
           return fixedBodyPoint1;
        }

        internal HexPoint[] GetFixedBodyPoint3()
        {
            return fixedBodyPoint3;
        }

        internal HexPoint[] GetFixedBodyPoint7()
        {
            return fixedBodyPoint7;
        }

        public int defaultHealth
        {
            get
            {
                return _defaultHealth;
            }
        }

        public bool IsInvincible
        {
            get
            {
                return _invincible;
            }
        }

        public Sprite inventorySprite
        {
            get
            {
                return _inventorySprite;
            }
        }

        #endregion

        public void OnEnable()
        {
           
        }
    }
}
