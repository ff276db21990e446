/*
 * Abstract provider base holding nothing but an empty protected constructor.
 */
namespace UniMail.Providers
{
    public abstract class BaseMailProvider
    {
        protected BaseMailProvider()
        {

        }
    }
}
