/*
 * An empty class whose constructor does nothing and which holds no state.
 */
namespace AppBussinessEntities
{
    public class MyClass
    {
        public MyClass()
        {
        }
    }
}
