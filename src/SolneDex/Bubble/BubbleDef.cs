/*
 * Defines the bubble type and color enums and pairs them in BubbleTypeColor, a serializable value
 * used as a key. ToID256 packs a pair into one int, which is also the hash code, while equality
 * compares the two fields. Type names convert through enum reflection, color names through a
 * switch, and ToString joins the two.
 */
using System;
using UnityEngine;

namespace SolneDex.Bubble
{
	[Serializable]
	public struct BubbleType
	{
		public enum Type
		{
			None = 0,

			/// <summary>
			/// Start has the same value as RandomBubble (1), so the two compare equal.
			/// </summary>
			Start = RandomBubble,
			RandomBubble = 1,
			RegularBubble,
			GhostBubble = 4,
			IceBubble = 10,
			LightBubble,
			ZombieBubble,
			WoodBubble = 14,
			BrickBubble,
			SmallBombBubble,
			BlackHoleBubble,
			BombBubble,
			Award3Bubble = 20,
			WindMillBubble,
			GeneratorBubble,
			ChameleonBubble,
			EmptyBubble,
			ColorRemoverBubble,
			GoldenStoneBubble,

			RainbowBubble = 40,
			FireBubble = 41,
			LavaBubble = 42,

			Grid1AnimalBubble = 50,
			Grid3AnimalBubble = 51,
			DragonShieldBubble = 52,
			Grid7AnimalBubble = 53,

			GroupBody = 100,
			AssimilateBubble = 101,
			BurnBubble = 102,
			IceCrackBubble = 103,
			DevilBubble = 104,

			/// <summary>
			/// End takes the value after DevilBubble, 105.
			/// </summary>
			End
		}

		/// <summary>
		/// Kept above End (105) and used as the fixed offset in ToID256.
		/// </summary>
		public static readonly int MAX_BUBBLE_TYPE = 128;

		/// <summary>
		/// True only for values 50 through 53 inclusive. This range also covers DragonShieldBubble
		/// (52), which sits between the grid animal values.
		/// </summary>
		internal static bool IsGroup(BubbleType.Type type)
		{
			const int firstGroupType = (int)BubbleType.Type.Grid1AnimalBubble;
			const int lastGroupType = (int)BubbleType.Type.Grid7AnimalBubble;

			if ((int)type >= firstGroupType && (int)type <= lastGroupType)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Needs an exact member name. Unknown names map to None instead of letting Enum.Parse
		/// throw.
		/// </summary>
		internal static Type NameToType(string name)
		{
			if (!Enum.IsDefined(typeof(Type), name))
			{
				return BubbleType.Type.None;
			}

			return (Type)Enum.Parse(typeof(Type), name);
		}

		internal static string TypeToName(Type type)
		{
			return type.ToString();
		}
	}

	[Serializable]
	public struct BubbleColor
	{
		public enum Color
		{
			None = 0,
			Red,
			Blue,
			Yellow,
			Green,
			Purple,
			Orange,
			Pink,
		}

		public static readonly Color StartColor = Color.Red;
		public static readonly Color EndColor = Color.Pink;

		/// <summary>
		/// Equals Pink's value, 7, which is the count of real colors, since None is 0.
		/// </summary>
		public static readonly int MAX_BUBBLE_COLOR = (int)EndColor;

		/// <summary>
		/// Returns null for None and any unnamed value. ToString relies on that null to drop the
		/// color part.
		/// </summary>
		internal static string ColorToName(Color c)
		{
			switch (c)
			{
				case Color.Red:
					return "Red";
				case Color.Blue:
					return "Blue";
				case Color.Yellow:
					return "Yellow";
				case Color.Green:
					return "Green";
				case Color.Purple:
					return "Purple";
				case Color.Pink:
					return "Pink";
				case Color.Orange:
					return "Orange";
			}
			return null;
		}
	}

	[Serializable]
	public struct BubbleTypeColor
	{
		[SerializeField]
		public BubbleType.Type type;

		[SerializeField]
		public BubbleColor.Color color;

		public BubbleTypeColor(BubbleType.Type type, BubbleColor.Color color)
		{
			this.type = type;
			this.color = color;
		}

		public BubbleTypeColor(BubbleType.Type type)
		{
			this.type = type;
			color = BubbleColor.Color.None;
		}

		public static readonly BubbleTypeColor None = new BubbleTypeColor(BubbleType.Type.None, BubbleColor.Color.None);

		internal int ToID256()
		{
			return ToID256(type, color);
		}

		/// <summary>
		/// Sums type, color and 128. For example, RegularBubble (2) with Blue (2) gives 2 + (2 +
		/// 128) = 132. Pairs with equal sums share a hash value, but Equals still tells them apart
		/// by field.
		/// </summary>
		internal static int ToID256(BubbleType.Type type, BubbleColor.Color color)
		{
			var t = (ushort) type;
			var c = (ushort) color;
			return t + (c + BubbleType.MAX_BUBBLE_TYPE);
		}

		public override int GetHashCode()
		{
			return ToID256(type, color);
		}

		/// <summary>
		/// Rejects null and other types before unboxing, so a mismatched object returns false
		/// instead of throwing.
		/// </summary>
		public override bool Equals(object other)
		{
			if (other == null || other.GetType() != typeof(BubbleTypeColor)) return false;
			return Equals((BubbleTypeColor) other);
		}

		public bool Equals(BubbleTypeColor other)
		{
			return color == other.color &&
			       type == other.type;
		}

		/// <summary>
		/// A colorless pair prints only the type name, e.g. "GhostBubble". A colored pair
		/// concatenates the names, e.g. "RegularBubbleRed".
		/// </summary>
		public override string ToString()
		{
			var t = BubbleType.TypeToName(type);
			var c = BubbleColor.ColorToName(color);
			if (t == null)
			{
				return "None";
			}
			if (c == null)
			{
				return t;
			}
			return t + c;
		}

		public static bool operator == (BubbleTypeColor left, BubbleTypeColor right)
		{
			return left.Equals(right);
		}

		public static bool operator != (BubbleTypeColor left, BubbleTypeColor right)
		{
			return !left.Equals(right);
		}
	}
}
