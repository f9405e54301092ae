/*
 * Tile layouts, named as columns by rows, e.g. TwoxThree.
 */
namespace CustomTiles
{
    public enum TileLayouts
    {
        OnexOne,
        TwoxOne,
        TwoxTwo,
        OnexTwo,
        TwoxThree
    }
}
