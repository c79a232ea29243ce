/*
 * Exposes a current id string and calls to show support, terms and privacy pages, open a URL, and
 * update.
 */
namespace ValroNex.Common.Lorvoza
{
  public interface LorvozaGeneral
  {
    string currentRaveId
    {
      get;
    }

    void ShowSupport();
    void ShowTerms();
    void ShowPrivacy();
    void OpenUrl(string url);
    void Update();
  }
}
