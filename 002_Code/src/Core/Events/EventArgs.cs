/*
 * Event arguments carrying one value of any type, fixed at construction.
 */
namespace _Core
{
  public class EventArgs<T> : System.EventArgs
  {
    private T val;

    public EventArgs(T _val)
    {
      val = _val;
    }

    public T Val
    {
      get
      {
        return val;
      }
    }
  }
}
