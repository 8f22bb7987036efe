/// <summary>
/// What each game mode's manager offers; the global GameManager calls back through it.
/// </summary>
public interface IGameManager
{
    void StartGame();
    void baslangicAyarlama();
    void SkyBoxAyarla();
    void Olay_CarpismaSkorKutusu(object gonderen, object veri);
    void Olay_CarpismaZiplamaKutusu(object gonderen, object veri);
    void Olay_OyuncuDustu(object gonderen, object veri);
    void Olay_LevelTamamlandi(object gonderen, object veri);
}
