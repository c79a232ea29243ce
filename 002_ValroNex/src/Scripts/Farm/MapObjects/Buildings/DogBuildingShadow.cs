namespace ValroNex.Farm.MapObjects.Buildings
{
    /// <summary>The dog house's shadow; the dog house shows or hides it with the dog.</summary>
    public class DogBuildingShadow : BaseMonoBehaviour
    {
    }
}
