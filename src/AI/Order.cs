using UnityEngine;

namespace AI
{
    /// <summary>
    /// Describes an AI order. Describes what to do and how important it is
    /// </summary>
    public class Order
    {
        /// <summary>
        /// The possible types of an order, maybe a command combined with a focus
        /// </summary>        
        public enum OrderType
        {
            None,                    // No order must be executed and forwarded until a real requestor is found            
            Arm, Disarm,             // Build Rockets or closeout stuff to save money                    
            Attack,                  // Attack a nation focused by order
            Defend, AutoDefend,      // Interprete the incoming rocket and let the nearest nation defend it
            FirstStrike,
            CounterStrike,
            Expand,
            Research
        };

        /// <summary>
        /// Describes the priority of the order for serving by the AI
        /// </summary>
        public enum OrderPrio { High, Default, Low };

        private OrderType _type;
        private OrderPrio _prio;
        private float time;
        private Alliance.Name _focusOn;
        private Nation _nationInNeed;
        private Weapon _attackingWeapon;

        public Order(OrderType type, OrderPrio prio = Order.OrderPrio.Default)
        {
            this._type = type;
            this._prio = prio;
            _focusOn = Alliance.Name.neutral;
            time = Time.time;
        }

        public OrderType Type
        {
            get { return _type; }            
        }

        public OrderPrio Priority
        {
            get { return _prio; }            
        }

        public Alliance.Name FocusOn
        {
            get { return _focusOn; }
            set { _focusOn = value; }
        }

        public Nation nationInNeed
        {
            get { return _nationInNeed; }
            set { _nationInNeed = value; }
        }

        public Weapon attackingWeapon
        {
            get { return _attackingWeapon; }
            set { _attackingWeapon = value; }
        }
    }

}
