/// <summary>
/// Keeps the stage-eight painting in the "Painting" block of game data.
/// </summary>
public class PaintingDataModule : ModuleWithGameSaveData<OnePaintingData>
{
    protected override string DataID => GameDataID.PAINTING;

    public void Set(OnePaintingData paintingData)
    {
        DataRef.partList = paintingData.partList;
    }

    public override void OnDataLoaded()
    {
    }
}
