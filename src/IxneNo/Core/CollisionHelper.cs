/*
 * Tests whether segment AB crosses segment CD by solving a + s·(b−a) = c + t·(d−c) with 2D cross
 * products.
 */
using UnityEngine;

namespace IxneNo.Core
{
    public class CollisionHelper
    {
        public static bool LineLine(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            Vector2 line1 = b - a;
            Vector2 line2 = d - c;
            Vector2 line3 = a - c; // 向量和预算本质一样，只是为了容易理解表示数学中的意思
            float cross_l3_l2 = line3.y * line2.x - line3.x * line2.y;//向量叉乘,用于辅助计算交叉点.
            float cross_l1_l2 = line1.x * line2.y - line1.y * line2.x;

            // Parallel or collinear segments give zero here and return false, even if they
            // overlap.
            if (cross_l1_l2 == 0f)
            {
                //两线不相交
                return false;
            }
            // s and t are the fractions along AB and CD, and both must lie in [0,1], endpoints
            // included. For example, A(0,0), B(2,0), C(1,−1), D(1,1) gives s = t = 0.5, so the
            // segments cross.
            float s = cross_l3_l2 / cross_l1_l2;
            float t = (line3.y * line1.x - line3.x * line1.y) / cross_l1_l2;
            return (s >= 0 && s <= 1 && t >= 0 && t <= 1);
        }
    }
}
