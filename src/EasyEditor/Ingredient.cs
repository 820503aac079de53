/*
 * Serializable recipe entry of a name, a unit and an amount that defaults to one.
 */
using System;

namespace EasyEditor
{
    [Serializable]
    public class Ingredient
    {
        public string name;
        public IngredientUnit unit;
        public int amount = 1;
    }
}
