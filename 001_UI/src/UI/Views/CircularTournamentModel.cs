/*
 * Empty model whose type alone lets the round-robin view initialize.
 */
namespace UI.Views
{
    public class CircularTournamentModel : IModel
    {
    }
}
