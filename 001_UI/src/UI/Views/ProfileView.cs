/*
 * Profile view whose Initialize, Subscribe and Unsubscribe are all empty.
 */
namespace UI.Views
{
    public class ProfileView : View
    {
        public override void Initialize(IModel model)
        {
        }
        
        protected override void Subscribe()
        {
        }

        public override void Unsubscribe()
        {
        }
    }
}
