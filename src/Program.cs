/*
 * Entry point that runs the application's message loop starting with the login form.
 */
using System;
using System.Windows.Forms;

namespace CALMEVIA
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [MTAThread]
        static void Main()
        {
            Application.Run(new FormLogin());
        }
    }
}
