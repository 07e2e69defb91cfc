/*
 * Four lifecycle states a page can be in, with explicit values 0 through 3.
 */
namespace LD27.Engine.PageManager
{
    public enum PageState
    {
        PreInit=0,
        Active=1,
        Inactive=2,
        Unloaded=3
    }
}
