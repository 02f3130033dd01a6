using System;
using System.Collections.Generic;
using Misc.ActivitiesSystem.Activities;

namespace Misc.ActivitiesSystem
{
    /// <summary>
    /// Билдер для построения ActivitiesChain - класса, который работает со своими внутренними активностями
    /// последовательно, после окончания работы активности, переходит к следующей.
    /// Используйте методы AddNode и AddParallelNodes для добавиления отдельных активностей и групп активностей вырполняющихся в паралелль
    /// </summary>
    // Можно легко сделать, чтобы можно было указывать к какой активности нужно обратиться, но как по мне это нарушает KISS
    // По структуре своей похож на паттерн компоновщик.
    public class ActivitiesChainBuilder
    {
        /// <summary>
        /// The same list is handed to the built chain, so nodes added after Build also appear in
        /// that chain.
        /// </summary>
        private LinkedList<IActivity> _activitiesChain;

        public ActivitiesChainBuilder()
        {
            _activitiesChain = new LinkedList<IActivity>();
        }

        public ActivitiesChainBuilder AddNode(IActivity activity)
        {
            _activitiesChain.AddLast(activity);
            return this;
        }

        /// <summary>
        /// Добавляет в цепь активити, внутри которых активности исполняются параллельно. Цепь переходит к следующему звену тогда,
        /// когда все активности в параллели завершат свое выполнение.
        /// </summary>
        public ActivitiesChainBuilder AddParallelNodes(params IActivity[] activities)
        {
            // The group counts as one chain step, and the chain moves on only when all of its
            // members have finished.
            _activitiesChain.AddLast(new Activities.CompositeActivity(activities));
            return this;
        }

        public ActivitiesChain Build()
        {
            // An empty chain is refused, since it would finish at once and do nothing.
            if (_activitiesChain.Count == 0)
                throw new BuilderBuildFailException("Не было задано ни одной активности для сборки");
            
            return new ActivitiesChain(_activitiesChain);
        }
        
        
        /// <summary>
        /// Обозначает исключение в случае, если цепочку активностей не удалось собрать
        /// </summary>
        public class BuilderBuildFailException : Exception
        {   
            public BuilderBuildFailException () {}

            public BuilderBuildFailException (string message) : base(message)
            {
            }
        }
    }
}
