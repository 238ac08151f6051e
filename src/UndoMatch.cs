/*
 * Record of one matched tile pair, with its undo-list transform, a flying flag and the match time.
 */
using System;
using UnityEngine;

public class UndoMatch
{
    public Tile TileA;
    public Tile TileB;

    public Transform TransformUndoListItem;
    public Boolean IsFlying;
    public float TimeMatched;
}
