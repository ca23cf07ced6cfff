using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace AI
{

    /// <summary>
    /// Queue which contains the DME orders to be done
    /// Each Agent has one
    /// </summary>
    public class OrderQueue
    {

        protected LimitedStack<Order> stackHigh;            // High priority order
        protected LimitedStack<Order> stackDefault;         // Default order
        protected LimitedStack<Order> stackLow;             // low priority order

        public OrderQueue()
        {
            stackHigh = new LimitedStack<Order>(AISettings.ORDER_STACK_LENGTHS);
            stackDefault = new LimitedStack<Order>(AISettings.ORDER_STACK_LENGTHS);
            stackLow = new LimitedStack<Order>(AISettings.ORDER_STACK_LENGTHS);
        }


        /// <summary>
        /// Insert an order into the Queue according to its priority
        /// </summary>
        /// <param name="order"></param>
        public void InsertOrder(Order order)
        {
            switch (order.Priority)
            {
                case Order.OrderPrio.High:
                    stackHigh.Push(order);
                    break;
                case Order.OrderPrio.Default:
                    stackDefault.Push(order);
                    break;
                case Order.OrderPrio.Low:
                    stackLow.Push(order);
                    break;
                default:
                    stackLow.Push(order);
                    break;
            }
        }


        /// <summary>
        /// Gets the next order from order queue. In Case of empty queue returns an empty order.
        /// </summary>
        /// <returns>the next order or an empty order</returns>
        public Order GetNextOrder()
        {
            if (stackHigh.Count > 0)
            {
                return stackHigh.Pop();
            }
            else if (stackDefault.Count > 0)
            {
                return stackDefault.Pop();
            }
            else if (stackLow.Count > 0)
            {
                return stackLow.Pop();
            }
            else
            {
                return new Order(Order.OrderType.None, Order.OrderPrio.Default);
            }
        }

	}
}
