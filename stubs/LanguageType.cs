// Stand-in for the maker's library Quarovan.Geo.Common.Standard: the languages of the messages.
namespace Quarovan.Geo.Common.Standard
{
    public enum LanguageType
    {
        Dutch,
        English
    }
}
