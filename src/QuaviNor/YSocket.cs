/*
 * Listens for TCP connections on every interface at port 8081 and hands each connected socket to a
 * YSocketSil started on its own background YSil thread; any exception ends the listening loop.
 */
using System;
using System.Net.Sockets;
using System.Net;

namespace QuaviNor
{
    public class YSocket:YRunnable
    {
        public void Run()
        {
            YSocketSil yss;
            YSil ys;
            try
            {
                TcpListener tl=new TcpListener(IPAddress.Any,8081);
                tl.Start();
                Socket s;
                while (true){
                    s=tl.AcceptSocket();
                    if(s.Connected){
                        yss=new YSocketSil(s);
                        ys=new YSil(yss);
                        ys.Start();
                    }
                }
            }
            catch(Exception ){}
        }
    }
}
