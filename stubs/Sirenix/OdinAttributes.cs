// Stand-in for Odin Inspector (editor plug-in): the Sirenix.OdinInspector attributes the game uses; editor-only, so empty.
using System;

namespace Sirenix.OdinInspector
{
    public enum InfoMessageType { None, Info, Warning, Error }

    public enum ButtonSizes { Small = 0, Medium = 22, Large = 31, Gigantic = 62 }

    public class AssetListAttribute : Attribute { public string Path; }
    public class AssetsOnlyAttribute : Attribute { }
    /// <summary>
    /// Every constructor here drops its arguments and keeps no member to read them back, while
    /// Odin's attributes store them (a box group's name, a label's text, an info box's message) for
    /// its inspector to use.
    /// </summary>
    public class BoxGroupAttribute : Attribute { public BoxGroupAttribute(string group) { } }
    public class ButtonAttribute : Attribute { public ButtonAttribute() { } public ButtonAttribute(ButtonSizes size) { } }
    public class ColorPaletteAttribute : Attribute { public ColorPaletteAttribute(string paletteName) { } }
    public class DisableInEditorModeAttribute : Attribute { }
    public class DisableInPlayModeAttribute : Attribute { }
    public class DisplayAsStringAttribute : Attribute { }
    public class DrawWithUnityAttribute : Attribute { }
    public class EnableIfAttribute : Attribute { public EnableIfAttribute(string condition) { } }
    public class FoldoutGroupAttribute : Attribute { public FoldoutGroupAttribute(string groupName) { } }
    public class HideIfAttribute : Attribute { public HideIfAttribute(string condition) { } }
    public class HideInEditorModeAttribute : Attribute { }
    public class InfoBoxAttribute : Attribute { public InfoBoxAttribute(string message, InfoMessageType infoMessageType = InfoMessageType.Info) { } }
    public class InlineButtonAttribute : Attribute { public InlineButtonAttribute(string memberMethod) { } }
    public class InlineEditorAttribute : Attribute { }
    public class LabelTextAttribute : Attribute { public LabelTextAttribute(string text) { } }
    public class ListDrawerSettingsAttribute : Attribute { public bool ShowIndexLabels, Expanded, ShowItemCount, HideAddButton, ShowPaging; }
    public class OnValueChangedAttribute : Attribute { public OnValueChangedAttribute(string methodName) { } }
    public class PreviewFieldAttribute : Attribute { public float Height; }
    public class ProgressBarAttribute : Attribute { public ProgressBarAttribute(double min, double max, float r = 0.15f, float g = 0.47f, float b = 0.74f) { } }
    public class PropertyRangeAttribute : Attribute { public PropertyRangeAttribute(double min, string maxGetter) { } }
    public class ShowIfAttribute : Attribute { public ShowIfAttribute(string condition) { } public ShowIfAttribute(string condition, object optionalValue) { } }
    public class ShowInInspectorAttribute : Attribute { }
    public class SuffixLabelAttribute : Attribute { public SuffixLabelAttribute(string label) { } public bool Overlay; }
    public class TableListAttribute : Attribute { public bool ShowIndexLabels, AlwaysExpanded, ShowPaging; }
    public class TabGroupAttribute : Attribute { public TabGroupAttribute(string tab) { } }
    public class ToggleGroupAttribute : Attribute { public ToggleGroupAttribute(string toggleMemberName, string groupTitle = null) { } }
    public class TypeInfoBoxAttribute : Attribute { public TypeInfoBoxAttribute(string message) { } }
}
