// Stand-in for the VelneNix component library, which cannot be had here: its shared enums, and the
// inline styles the components' parameters ask for.
namespace ValdeRa.VelneNix.Components;

public enum SbColor
{
    Default,
    Primary,
    Secondary,
    Success,
    Danger,
    Muted
}

public enum SbSize
{
    Medium,
    Small,
    ExtraLarge
}

internal static class SbStyles
{
    public static string Color(SbColor color) => color switch
    {
        SbColor.Primary => "#1565c0",
        SbColor.Secondary => "#616161",
        SbColor.Success => "#2e7d32",
        SbColor.Danger => "#c62828",
        SbColor.Muted => "#9e9e9e",
        _ => "inherit"
    };

    public static string FontSize(SbSize size) => size switch
    {
        SbSize.Small => "0.8em",
        SbSize.ExtraLarge => "3em",
        _ => "1em"
    };
}
