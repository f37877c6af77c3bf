// Stand-in for Farseer Physics 3.3 (not served by any registry): only what PolyMorph calls.
namespace FarseerPhysics.Dynamics.Contacts
{
    public class Contact
    {
    }
}
