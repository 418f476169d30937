/*
 * Internet connection tiers starting at None = 0, and four office sizes.
 */
namespace QuameMex.Engine
{
    public enum InternetFacility
    {
        None = 0, DailUp56k, BoardBand384K, BoardBand1M, BoardBand2M, MobileHSDPA
    }

    public enum Office
    {
        Tiny, Small, Medium, Large
    }
}
