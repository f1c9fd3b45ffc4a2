using System;
using System.Drawing;
using EASE.Address.Properties;

namespace EASE.Address.SB
{
    /// <summary>
    /// Definition des Delegaten für Verwaltung der Positionen von Bauteilen/Sets/... währen Redo/Undo-Vorgängen
    /// Delegat für die Aktion "GetPosition"
    /// </summary>
    public delegate PointF GetPositionDelegate();

    /// <summary>
    /// Definition des Delegaten für Verwaltung der Attribute von Bauteilen/Sets/... während Redo/Undo-Vorgängen
    /// Delegat für die Aktion "GetState"
    /// </summary>
    public delegate CompressedBytes GetStateDelegate();
}
