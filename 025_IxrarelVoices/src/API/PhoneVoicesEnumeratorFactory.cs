/*
 * Hands out a new PhoneVoicesEnumerator, whose constructor is internal, behind its interface.
 */
namespace Ixrarel.Voices.API
{
    public class PhoneVoicesEnumeratorFactory
    {
        public static IPhoneVoicesEnumerator Create()
        {
            return new PhoneVoicesEnumerator();
        }
    }
}
