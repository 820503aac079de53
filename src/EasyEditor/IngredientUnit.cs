namespace EasyEditor
{
    /// <summary>
    /// Unit an Ingredient's amount is counted in.
    /// </summary>
    public enum IngredientUnit
    {
        Spoon,
        Cup,
        Bowl,
        Piece
    }
}
