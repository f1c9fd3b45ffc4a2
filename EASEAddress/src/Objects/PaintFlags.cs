/*
 * Bit flags for choosing what a paint pass draws; values combine with | and are tested with &.
 * Each single flag has its own bit, from 0x1 up to 0x8000. Three masks group them. PaintViewFlags
 * holds every single flag except DrawChannelLabels and DrawReferenceCursors. DrawMapFlags is
 * DrawMap2D with DrawVertices, 0x0A. Draw2dFlags is 0x7C20: the level-limiting rectangle, planned
 * delays, grid, 3D model, reference cursors and image layer. A new flag needs a free bit, and it
 * joins a mask only if added to it by hand.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using EASE.Address.Properties;

namespace EASE.Address.Objects
{
    [Flags]
    public enum PaintFlags
    {
        None = 0x00000000,
        DrawModelOnly = 0x00000001,
        DrawMap2D = 0x00000002,
        DrawSurface = 0x00000004,
        DrawVertices = 0x00000008,
        DrawContourLines = 0x00000010,
        DrawLevelLimitingRect = 0x00000020,
        DrawSpeakerRings = 0x00000040,
        DrawListenerRings = 0x00000080,
        DrawSpeakerLabels = 0x00000100,
        DrawChannelLabels = 0x00000200,
        DrawPlannedDelays = 0x00000400,
        DrawGrid = 0x00000800,
        Draw3DModel = 0x00001000,
        DrawReferenceCursors = 0x00002000,
        DrawImageLayer = 0x00004000,
        DrawCalculationPoints = 0x00008000,
        PaintViewFlags = DrawModelOnly | DrawMap2D | DrawSurface | DrawVertices | DrawContourLines |
                DrawLevelLimitingRect | DrawSpeakerRings | DrawListenerRings | DrawSpeakerLabels |
                DrawPlannedDelays | DrawGrid | Draw3DModel | DrawImageLayer |
                DrawCalculationPoints,
        DrawMapFlags = DrawMap2D | DrawVertices,
        Draw2dFlags = DrawLevelLimitingRect | DrawPlannedDelays | DrawGrid | Draw3DModel |
                DrawReferenceCursors | DrawImageLayer
    }
}
