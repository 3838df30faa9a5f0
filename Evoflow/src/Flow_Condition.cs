/*
 * Provides a relational flow condition whose operands are read through getter and setter delegates
 * at validation time. Validate therefore compares current values rather than values captured when
 * the condition was built.
 */
using System;

namespace Evoflow
{
    public class Ptr<T>
    {
        Func<T> getter;
        Action<T> setter;
        public Ptr(Func<T> g, Action<T> s) { getter = g; setter = s; }
        public T Deref
        {
            get { return getter(); }
            set { setter(value); }
        }
    }

    public class RelationalCondition<T> : IFlowCondition
        where T : IComparable
    {
        Ptr<T> left;
        Ptr<T> right;
        FlowConditionOperator op;

        public RelationalCondition(Ptr<T> leftHand, FlowConditionOperator op, Ptr<T> rightHand)
        {
            left = leftHand;
            right = rightHand;
            this.op = op;
        }

        /// <summary>
        /// The result depends only on the two operands and op, not on status. For example, left 5,
        /// right 10 and LessThan gives a negative CompareTo and so true. An operator not listed
        /// returns false, and a null left value throws.
        /// </summary>
        public bool Validate(FlowStatus status)
        {
            switch (op)
            {
                case FlowConditionOperator.Equal:
                    return left.Deref.CompareTo(right.Deref) == 0;

                case FlowConditionOperator.NotEqual:
                    return left.Deref.CompareTo(right.Deref) != 0;

                case FlowConditionOperator.LessThan:
                    return left.Deref.CompareTo(right.Deref) < 0;

                case FlowConditionOperator.LessThanOrEqual:
                    return left.Deref.CompareTo(right.Deref) <= 0;

                case FlowConditionOperator.GreaterThan:
                    return left.Deref.CompareTo(right.Deref) > 0;

                case FlowConditionOperator.GreaterThanOrEqual:
                    return left.Deref.CompareTo(right.Deref) >= 0;

                default:
                    return false;
            }
        }
    }
}
