/*
 * Small reflection helpers that list an enum's values and pull the member out of a lambda
 * expression.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Evsanix.Recognition
{
    public static class Global
    {
        public static IEnumerable<T> enumValues<T>() where T : struct {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }

        /// <summary>
        /// Expects a lambda whose body is a member access, possibly wrapped in a conversion such as
        /// the boxing in x =&gt; (object)x.Count; any other shape fails with an
        /// InvalidCastException.
        /// </summary>
        public static MemberInfo GetMemberInfo(this System.Linq.Expressions.Expression expression) {
            System.Linq.Expressions.LambdaExpression lambda = (System.Linq.Expressions.LambdaExpression)expression;
            System.Linq.Expressions.MemberExpression member;
            if (lambda.Body is System.Linq.Expressions.UnaryExpression) {
                member = (System.Linq.Expressions.MemberExpression)((System.Linq.Expressions.UnaryExpression)lambda.Body).Operand;
            } else {
                member = (System.Linq.Expressions.MemberExpression)lambda.Body;
            }
            return member.Member;
        }
    }
}
