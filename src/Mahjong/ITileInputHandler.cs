/*
 * Tile input contract: a handler gets hover, click, touch and drag events for a tile, each with an
 * InputEventArgs snapshot of interaction state. OnMouseEnter and OnTouchBegin return the tiles
 * attached to the touched one through an out parameter. The leave, click and drag callbacks take
 * an attached array as input.
 */
namespace Mahjong
{
    public struct InputEventArgs
    {
        public bool canInteract;
        public bool canPlay;
        public TileInputManager.InputMode inputMode;
        public bool isInDropZone;
    }

    public interface ITileInputHandler
    {
        void SetInteractable(bool isInteractable);

        bool IsTileInteractable(Tile tile);

        bool IsTileDraggable(Tile tile);

        /// <summary>
        /// attachedTiles is an out parameter, so the handler must assign it before returning.
        /// </summary>
        void OnMouseEnter(Tile tile, out Tile[] attachedTiles, InputEventArgs e);

        void OnMouseLeave(Tile leaveTile, Tile[] attachedTiles, Tile enterTile, InputEventArgs e);

        void OnClick(Tile tile, Tile[] attachedTiles, bool isFirstClick, InputEventArgs e);

        void OnTouchBegin(Tile tile, out Tile[] attachedTiles, InputEventArgs e);

        void OnDragStart(Tile draggingTile, Tile[] attachedTiles, InputEventArgs e);

        void OnDragging(Tile draggingTile, Tile[] attachedTiles, InputEventArgs e);

        void OnDragCancel(Tile draggingTile, Tile[] attachedTiles, InputEventArgs e);

        void OnDragFinish(Tile draggingTile, Tile[] attachedTiles, InputEventArgs e);
    }
}
