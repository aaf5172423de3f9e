/// <summary>
/// The name a guild gives one of its ranks and whether that rank may recruit.
/// </summary>
[System.Serializable]
public class RankData
{
    public string Name;
    public bool CanRecruit;

    public RankData(string name, bool canRecruit)
    {
        Name = name;
        CanRecruit = canRecruit;
    }
}
