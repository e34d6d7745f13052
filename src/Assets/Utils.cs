/*
 * Small static helpers: one turns a Y rotation in degrees into a flat unit direction, one runs an
 * action on each item of a sequence, and one picks a random point in a flat ring around a center
 * by pairing that direction with Unity's random ranges.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets
{
    static class Utils
    {
        /// <summary>
        /// 根据给出的角度,返回一个单位方向向量
        /// </summary>
        /// <param name="angleY">y的旋转角度</param>
        /// <returns></returns>
        public static Vector3 GetVectorByAngleY(float angleY)
        {
            var vec = new Vector3();
            // Degrees become radians through PI/180, with sin on x and cos on z, so 0 degrees
            // points along +z and 90 degrees along +x; y stays 0, so the result lies on the ground
            // plane.
            vec.x = (float) System.Math.Sin(System.Math.PI / 180 * angleY);
            vec.z = (float) System.Math.Cos(System.Math.PI / 180 * angleY);
            vec.y = 0f;
            return vec;
        }


        public static void ForeachDo<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var t in source)
            {
                action(t);
            }
        }

        /// <summary>
        /// 获取圆环中随机坐标
        /// </summary>
        /// <param name="sourcePoint">中心点</param>
        /// <param name="minRadius">最小半径</param>
        /// <param name="maxRadius">最大半径</param>
        /// <returns></returns>
        public static Vector3 GetRandomPositionInAnnulus(Vector3 sourcePoint, float minRadius, float maxRadius)
        {
            float angle = UnityEngine.Random.Range(0.0f, 360f);
            float radius = UnityEngine.Random.Range(minRadius, maxRadius);
            return sourcePoint + GetVectorByAngleY(angle)*radius;
        }
    }
}
