// Stand-in for Farseer Physics' Contact: LD27 only receives it in collision callbacks.
namespace FarseerPhysics.Dynamics.Contacts
{
    public class Contact
    {
    }
}
