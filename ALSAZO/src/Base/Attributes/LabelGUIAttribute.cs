using System;
using System.Reflection;


namespace ALSAZO.Base.Attributes {
  /// <summary>
  /// Label GUI Attribute class.
  /// </summary>
  public class LabelGUIAttribute : Attribute {
    #region Members
    /// <summary>
    /// Our GUI label text member...
    /// </summary>
    private readonly string _guiLabel;
    #endregion //Members

    /// <summary>
    /// The master constructor of the GuiLabelAttribute...  Nothing special here...
    /// </summary>
    /// <param name="guiLabel"></param>
    public LabelGUIAttribute(string guiLabel) {
      _guiLabel = guiLabel;
    }

    /// <summary>
    /// Returns the gui label from attribute class...
    /// </summary>
    /// <param name="value">
    /// A <see cref="System.Object"/>
    /// </param>
    /// <returns>
    /// A <see cref="System.String"/>
    /// </returns>
    public static string GetEnumValue(object value) {
      string temp = string.Empty;
      if (value != null) {
        temp = value.ToString();
        Type type = value.GetType();
        try {
          // Enum.GetName throws ArgumentException for non-enum types, and that leads to the
          // ToString fallback. An enum value with no label attribute keeps its enum name.
          temp = Enum.GetName(type, value);
          // GetName returns null for an undefined numeric value, and GetField(null) throws
          // ArgumentNullException, which is a subclass of ArgumentException.
          FieldInfo fieldInfo = type.GetField(temp);
          object[] customAttributes = fieldInfo.GetCustomAttributes(typeof(LabelGUIAttribute), false);
          LabelGUIAttribute attribute = null;
          if (customAttributes.Length > 0) {
            attribute = (LabelGUIAttribute)customAttributes[0];
          }

          if (attribute != null) {
            temp = attribute._guiLabel;
          }
        } catch (ArgumentException) {
          temp = value.ToString();
        }
      }
      return temp;
    }
  }
}
