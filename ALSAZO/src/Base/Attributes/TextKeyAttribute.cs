using System;
using System.Reflection;

namespace ALSAZO.Base.Attributes {
  /// <summary>
  /// Text key attribute class.
  /// </summary>
  public class TextKeyAttribute : Attribute {
    #region Members
    /// <summary>
    /// Our text key member...
    /// </summary>
    private readonly string _textKey;
    #endregion //Members

    /// <summary>
    /// The master constructor of the TextKeyAttribute...  Nothing special here...
    /// </summary>
    /// <param name="textKey"></param>
    public TextKeyAttribute(string textKey) {
      _textKey = textKey;
    }

    public static string GetEnumValue(object value) {
      return (GetEnumValue<object>(value));
    }

    /// <summary>
    /// Returns the text key from attribute class...
    /// </summary>
    /// <param name="value">
    /// A <see cref="System.Object"/>
    /// </param>
    /// <returns>
    /// A <see cref="System.String"/>
    /// </returns>
    public static string GetEnumValue<T>(T value) {
      string temp = string.Empty;
      if (value != null) {
        temp = value.ToString();
        Type type = value.GetType();
        try {
          // Unlike LabelGUIAttribute, every failure here throws: a non-enum value, an undefined
          // value, or a missing TextKey attribute. Null input returns an empty string.
          temp = Enum.GetName(type, value);
          FieldInfo fieldInfo = type.GetField(temp);
          var customAttributes = fieldInfo.GetCustomAttributes(typeof(TextKeyAttribute), false);
          TextKeyAttribute attribute = null;
          if (customAttributes.Length > 0) {
            attribute = (TextKeyAttribute)customAttributes[0];
          }

          if (attribute != null) {
            temp = attribute._textKey;
          } else {
            // This throw is caught by the handler below and thrown again with the same message.
            throw new ArgumentException("Internal Error: No legacy text for enum");
          }
        } catch (ArgumentException) {
          throw new ArgumentException("Internal Error: No legacy text for enum");
        }
      }
      return temp;
    }
  }
}
