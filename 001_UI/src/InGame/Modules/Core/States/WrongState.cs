/*
 * Logs an error when the game enters a state it should not reach.
 */
namespace InGame.Modules.Core.States
{
    using UnityEngine;
    using States.Interfaces;
    
    public class WrongState : IState, IEnterHandler
    {
        public void Enter() => Debug.LogError("Игра вошла в неверное состояние.");
    }
}
