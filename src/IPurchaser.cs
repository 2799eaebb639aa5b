/// <summary>
/// Store purchases the game asks for.
/// </summary>
public interface IPurchaser
{
    void BuyProduct(string productId);

    void BuyCoins(int count);
}
