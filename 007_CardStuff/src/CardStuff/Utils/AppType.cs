/*
 * Build variants of the app; values follow order from Demo = 0.
 */
namespace CardStuff.Utils
{
  public enum AppType
  {
    Demo, FakeDemo, IAP, Full
  }
}
