using UnityEngine;
using System;

namespace EasyEditor
{
	/// <summary>
	/// Inspector attribute.
	/// Default behaviour to use when setting tag for fields in the inspector.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple=false)]
	public class InspectorAttribute : System.Attribute
	{
		/// <summary>
		/// Используем его использовать ли на объекте папку вместо обычного отображения иерархической логикой/полем/и тд
		/// </summary>
		public bool foldable   = false;
		
		/// <summary>
		/// Gets or sets the group title.
		/// </summary>
		/// <value>The group.</value>
		public string group    = string.Empty;

		/// <summary>
		/// Группа и ее описание.
		/// </summary>
		public string groupDescription = string.Empty;

		/// <summary>
		/// В секции, над полем, где идет вывод полей например префабов, если его установить в false не будет выводиться синяя ттолстая строка с именем объекта
		/// </summary>
		public bool displayHeader   = true;
		
		/// <summary>
		/// Gets or sets the order.
		/// </summary>
		/// <value>The order.</value>
		public int order       = 100;

		/// <summary>
		/// Gets or sets the identifier.
		/// </summary>
		/// <value>The identifier.</value>
		public string id       = string.Empty;

		/// <summary>
		/// Type of the renderer
		/// </summary>
		public string rendererType     = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="EasyEditor.InspectorAttribute"/> class.
		/// </summary>
		public InspectorAttribute() {}

		/// <summary>
		/// Gets the default Inspector Attribute
		/// </summary>
		/// <value>The default inspector attribute.</value>
		public static InspectorAttribute DefaultInspectorAttribute {
			// A new instance is built on every read, so callers may change its fields without
			// affecting any other user. Its values are foldable false, order 100, displayHeader
			// true and rendererType null.
			get {
				return new InspectorAttribute();
			}
		}
	}

	/// <summary>
	/// Visibility attribute.
	/// 
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple=false)]
	public class VisibilityAttribute : System.Attribute
	{
		/// <summary>
		/// Value for the sertain field
		/// </summary>
		public object value                = null;

		/// <summary>
		/// Field name for method
		/// </summary>
		public string id   = string.Empty;

		/// <summary>
		/// Returns if field should be visible is sertain criteria met
		/// Method must be public
		/// </summary>
		public string method = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="EasyEditor.VisibilityAttribute"/> class.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="value">Value.</param>
		public VisibilityAttribute(string id, object value)
		{
			// This form keys visibility on a field id and a value to compare with. The method
			// string stays empty, and a null value is stored as null.
			this.id = id;
			this.value = value;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="EasyEditor.VisibilityAttribute"/> class.
		/// </summary>
		/// <param name="method">Field name for method</param>
		public VisibilityAttribute(string method)
		{
			// This form keys visibility on a method name only. Here id stays empty and value stays
			// null.
			this.method = method;
		}

		/// <summary>
		/// With no arguments, id and method are both empty and value is null. The fields can still
		/// be set as named arguments where the attribute is applied.
		/// </summary>
		public VisibilityAttribute()
		{}
	}

	/// <summary>
	/// Message attribute - Выводит сообщение об ошибке, например перепроверить массив!
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple=true)]
	public class MessageAttribute : System.Attribute
	{
		/// <summary>
		/// Message type - Тип сообщения
		/// </summary>
		public MessageType messageType;

		/// <summary>
		/// Value for the sertain field - Значение для определеного поля
		/// </summary>
		public object value                = null;

		/// <summary>
		/// Message text - Текст сообщения, который выводится
		/// </summary>
		public string text = string.Empty;
		
		/// <summary>
		/// Field name for method - Имя поля для метода, проверить этот метод
		/// </summary>
		public string method = string.Empty;
		
		/// <summary>
		/// Field name - Имя поля для проверки
		/// </summary>
		public string id = string.Empty;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="EasyEditor.MessageAttribute"/> class.
		/// </summary>
		/// <param name="text">Text.</param>
		public MessageAttribute(string text)
		{
			// Only the text is set here. messageType keeps its default enum value, value is null,
			// and method and id are empty. AllowMultiple is true, so one member may carry several
			// messages.
			this.text = text;
		}
		
		/// <summary>
		/// The text stays empty unless it is given as a named argument.
		/// </summary>
		public MessageAttribute()
		{}
	}

	/// <summary>
	/// Read only attribute.
	/// </summary>
	public class ReadOnlyAttribute : PropertyAttribute
	{
	}
	   
	/// <summary>
	/// Selectable attribute.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Field, AllowMultiple= false)]
	public class SelectableAttribute: System.Attribute
	{}

	/// <summary>
	/// Texture attribute.
	/// </summary>
	public class TextureAttribute : PropertyAttribute
	{
	}

	/// <summary>
	/// Sprite attribute.
	/// </summary>
	public class SpriteAttribute : PropertyAttribute
	{}

	/// <summary>
	/// Image attribute.
	/// </summary>
	public class ImageAttribute : PropertyAttribute
	{
		/// <summary>
		/// The size.
		/// </summary>
		public float size = 0.0f;

		/// <summary>
		/// The alignement.
		/// </summary>
		public ImageAlignement alignement = ImageAlignement.Center;

		/// <summary>
		/// Initializes a new instance of the <see cref="EasyEditor.ImageAttribute"/> class.
		/// </summary>
		public ImageAttribute ()
		{}
	}
	
	/// <summary>
	/// Progress bar attribute.
	/// </summary>
	public class ProgressBarAttribute : PropertyAttribute
	{
		/// <summary>
		/// The max.
		/// </summary>
		public float max = 1.0f;

		/// <summary>
		/// Initializes a new instance of the <see cref="EasyEditor.ProgressBarAttribute"/> class.
		/// </summary>
		public ProgressBarAttribute ()
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="EasyEditor.ProgressBarAttribute"/> class.
		/// </summary>
		/// <param name="max">Max.</param>
		public ProgressBarAttribute (float max)
		{
			// The given max replaces the default of 1.0 unchecked, so zero or a negative number is
			// stored as is.
			this.max = max;
		}
	}

	/// <summary>
	/// Comment attribute.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple=false)]
	public class CommentAttribute : System.Attribute
	{
		/// <summary>
		/// The comment.
		/// </summary>
		public string comment  = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="EasyEditor.CommentAttribute"/> class.
		/// </summary>
		/// <param name="comment">Comment.</param>
		public CommentAttribute(string comment)
		{
			// The comment string is stored as passed, including null.
			this.comment = comment;
		}
	}

	/// <summary>
	/// Begin vertical attribute.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple=false)]
	public class BeginVerticalAttribute : System.Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EasyEditor.BeginVerticalAttribute"/> class.
		/// </summary>
		public BeginVerticalAttribute()
		{
		}
	}

	/// <summary>
	/// End vertical attribute.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple=false)]
	public class EndVerticalAttribute : System.Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EasyEditor.EndVerticalAttribute"/> class.
		/// </summary>
		public EndVerticalAttribute()
		{
		}
	}

	/// <summary>
	/// Begin horizontal attribute.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple=false)]
	public class BeginHorizontalAttribute : System.Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EasyEditor.BeginHorizontalAttribute"/> class.
		/// </summary>
		public BeginHorizontalAttribute()
		{
		}
	}

	/// <summary>
	/// End horizontal attribute.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple=false)]
	public class EndHorizontalAttribute : System.Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EasyEditor.EndHorizontalAttribute"/> class.
		/// </summary>
		public EndHorizontalAttribute()
		{
		}
	}

	/// <summary>
	/// Tooltip attribute.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple=false)]
	public class EETooltipAttribute : System.Attribute
	{
		/// <summary>
		/// The tooltip.
		/// </summary>
		public string tooltip    = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="EasyEditor.EETooltipAttribute"/> class.
		/// </summary>
		/// <param name="tooltip">Tooltip.</param>
		public EETooltipAttribute(string tooltip)
		{
			// The tooltip string is stored as passed, including null.
			this.tooltip = tooltip;
		}
	}
    
    /// <summary>
    /// Path attribute.
    /// </summary>
    public class PathAttribute :PropertyAttribute
    {
    }

    /// <summary>
    /// Групиировка по тегам. Отображаются поля только из тех тегов, что задаются в атрибуте, в редакторе будут кнопки для выбранных тегов
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class GroupsAttribute: Attribute{
    	/// <summary>
    	/// The constructor always overwrites this one-empty-string array. Writing [Groups] with no
    	/// arguments yields an empty array of length zero, not this default.
    	/// </summary>
    	public string[] groups = new string[]{string.Empty};
    	public GroupsAttribute(params string[] groupList ){
    		// The caller's array is kept by reference, not copied. An explicit null array leaves
    		// groups null.
    		groups = groupList;
    	}
    }

    /// <summary>
    /// Enum flag - флаги, создает перечень checkbox`ов
    /// </summary>
    public class EnumFlagAttribute : PropertyAttribute
    {
    	/// <summary>
    	/// Stays empty when the parameterless constructor is used and no named argument sets it.
    	/// </summary>
    	public string enumName = string.Empty;

    	public EnumFlagAttribute()
    	{
    	}

    	public EnumFlagAttribute(string name)
    	{
    		// The name is stored as given, without any check that such an enum exists.
    		enumName = name;
    	}
    }
}
