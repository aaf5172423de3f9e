/// <summary>
/// Returns Widget3dSlim for Slim, Widget3dFat for Fat, and otherwise falls back to the base
/// Widget3D.
/// </summary>
public class CustomizationItemSize : CustomizationItem
{
    public string Widget3dSlim;
    public string Widget3dFat;

    public override string GetItemPath(BodyTypes bodytype)
    {
        if (bodytype == BodyTypes.Slim)
        {
            return Widget3dSlim;
        }

        if (bodytype == BodyTypes.Fat)
        {
            return Widget3dFat;
        }

        return base.GetItemPath(bodytype);
    }
}
