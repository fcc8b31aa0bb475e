/*
 * Gives an eight-colour palette in two forms: Color values in the static Default array and
 * matching {R, G, B} rows in the instance table penColor. It also provides
 * Utility.ConvertColorBrightness, which scales a colour's red, green and blue by a factor.
 */
using System;
using System.Drawing;

namespace MyGraphics
{
    class BveColor
    {
        /// <summary>
        /// A public static array, so assigning an element changes the palette for every caller.
        /// </summary>
        public static Color[] Default = {
                                      Color.FromArgb(255, 0, 0),    //赤色
                                      Color.FromArgb(255, 128, 0),  //橙色
                                      Color.FromArgb(255, 255, 0),  //黄色
                                      Color.FromArgb(0, 255, 0),    //緑色
                                      Color.FromArgb(0, 255, 255),  //水色
                                      Color.FromArgb(0, 0, 255),    //青色
                                      Color.FromArgb(128, 0, 255),  //紫色
                                      Color.FromArgb(255, 0, 255)   //桃色
                                      };

        /// <summary>
        /// Row i holds the same red, green and blue as Default[i]; each BveColor instance gets its
        /// own copy.
        /// </summary>
        public int[,] penColor = {  {255, 0, 0}, 
                                    {255, 128, 0}, 
                                    {255, 255, 0},
                                    {0, 255, 0}, 
                                    {0, 255, 255},
                                    {0, 0, 255},
                                    {128, 0, 255}, 
                                    {255, 0, 255} };
    }

    class Utility
    {
        /// <summary>
        /// 与えられた色を明度rateに変更するメソッド
        /// </summary>
        /// <param name="color">変更したい色</param>
        /// <param name="rate">明度の倍率 (=見た目の明度は与えられた色の明度xrateになる)  r=0:暗い 1:指定色と同じ明るさ 1<r:明るい</param>
        /// <returns>生成した色</returns>
        public static Color ConvertColorBrightness(Color color, double rate)
        {
            //負数が渡されたら0に置き換え。
            if (rate < 0)
            {
                rate = 0;
            }

            //倍率で計算、四捨五入
            Int32 red = (Int32)((color.R * rate) + 0.5);
            // Adding 0.5 before truncation rounds to nearest: R 200 at rate 0.5 gives 100.5 and so
            // 101, and at rate 1.5 gives 300.5, so 300, then capped to 255.
            Int32 green = (Int32)((color.G * rate) + 0.5);
            Int32 blue = (Int32)((color.B * rate) + 0.5);

            //255を上限に
            if (red > 255) red = 255;
            if (green > 255) green = 255;
            if (blue > 255) blue = 255;

            // This overload sets alpha to 255, so the input colour's alpha is not kept.
            return Color.FromArgb(red, green, blue);
        }
    }
}
