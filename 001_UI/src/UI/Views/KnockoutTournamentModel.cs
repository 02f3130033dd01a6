/*
 * Empty model whose type alone lets the knockout view initialize.
 */
namespace UI.Views
{
    public class KnockoutTournamentModel : IModel
    {
        public KnockoutTournamentModel()
        {
        }
    }
}
