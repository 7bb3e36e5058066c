/*
 * Maps string keys to IDatabase entries through GenericContainer and adds nothing.
 */
namespace _Core
{
  public class Database : GenericContainer<string, IDatabase>
  {
  }
}
