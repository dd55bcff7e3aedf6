using System;
using System.Collections.Generic;

namespace EvtaDor
{
    namespace DialogsForm
    {
        public class NavigatePath
        {
            string dirPath = string.Empty;
            string headerText = "Folder Browser";            

            /// <summary>
            /// Navracena nebo i mozna nastavena selectovana cesta
            /// </summary>
            public string DirPath
            {
                get { return dirPath; }
                set { dirPath = value; }
            }

            /// <summary>
            /// Text v okne
            /// </summary>
            public string HeaderText
            {
                get { return headerText; }
                set { headerText = value; }
            }

            bool newFolderButtonEnable = false;
            /// <summary>
            /// Ma se zobrazovat tlacitko pro zalozeni noveho adresare
            /// </summary>
            public bool NewFolderButtonEnable
            {
                get { return newFolderButtonEnable; }
                set { newFolderButtonEnable = value; }
            }

            /// <summary>
            /// Zobraz dialog pro vyber cesty. V DirPath je nazev vybrane adresare.
            /// </summary>
            /// <returns></returns>
             public System.Windows.Forms.DialogResult Select()
            {
                System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
                folderBrowserDialog.ShowNewFolderButton = newFolderButtonEnable;
                folderBrowserDialog.Description = headerText;
                folderBrowserDialog.SelectedPath = dirPath;
                
                System.Windows.Forms.DialogResult ret= folderBrowserDialog.ShowDialog();
                // SelectedPath is copied back even on Cancel, where it still holds the path set
                // before the dialog opened.
                dirPath = folderBrowserDialog.SelectedPath;
                folderBrowserDialog.Dispose();
                return ret;
            }
        }

        /// <summary>
        /// Jednoduche vykresleni pomoci Winform knihovny.
        /// Plavajici grafy, tj. Prijde hodnota a vykresli se ji o kousek dal. Pri plneni okna se vse smaze, uplna baliba.
        /// </summary>
        public class SimpleWinFormDraw
        {
            /// <summary>
            /// Static, so every instance shares one window and the last Init wins; Draw on any
            /// instance stops once that window is closed.
            /// </summary>
            static DlgSimpleWinForm dlgGraph;
            public System.Drawing.Graphics g;
            object lockThis = new object();
            public int width, height, position;
            public double scaleY = 1;
            /// <summary>
            /// Inicializuj okno dialogu a prislusne controly. Musi byt volano z MTA threadu !!!
            /// </summary>
            /// <param name="valuesCount">Kolik se bude zobrazovat hodnot</param>
            public void Init(int valuesCount)
            {
                lock (lockThis)
                {
                    dlgGraph = new DlgSimpleWinForm()
                    {
                        Text = "Hodnoty z pripojeneho senzoru (Akcelerometr + Gyro)",
                    };

                    dlgGraph.FormClosed += (sender, e) =>
                    {  /* zrejme jde o zavreni okna */
                        // A null window makes the three-value Draw return early instead of drawing
                        // on a closed handle.
                        dlgGraph = null;
                    };

                    dlgGraph.SizeChanged += (sender, e) =>
                    {
                        Size(dlgGraph);
                    };

                    // Clears before adding because ItemsAdd uses Dictionary.Add, which throws on a
                    // duplicate ident when Init runs again.
                    this.ItemsClear();
                    // Idents 0, 1 and 2 must match the three indexes read by Draw(double[]).
                    this.ItemsAdd(new OneDraeLineInfo[] { new OneDraeLineInfo() { ident = 0, pen = new System.Drawing.Pen(System.Drawing.Color.Red, 1.0f) } });
                    this.ItemsAdd(new OneDraeLineInfo[] { new OneDraeLineInfo() { ident = 1, pen = new System.Drawing.Pen(System.Drawing.Color.Green, 1.0f) } });
                    this.ItemsAdd(new OneDraeLineInfo[] { new OneDraeLineInfo() { ident = 2, pen = new System.Drawing.Pen(System.Drawing.Color.Blue, 1.0f) } });


                    // Graphics from a window handle is not retained by the window, so anything
                    // drawn is lost on repaint and Size clears it.
                    g?.Dispose();
                    g = System.Drawing.Graphics.FromHwnd(dlgGraph.Handle);
                    dlgGraph.Show();
                    this.Size(dlgGraph);
                }
            }

            /// <summary>
            /// Uprav zname pri zmene velikosti. Pokud neni volano, nefunguje kreslici platno...
            /// </summary>
            /// <param name="form">Okno</param>
            public void Size(System.Windows.Forms.Form form)
            {
                lock (lockThis)
                {
                    this.width = form.Width;
                    this.height = form.Height;
                    this.position = 0;
                    // Maps a value range of about 65000 onto the window height, centred on the
                    // middle; e.g. height 650 gives 0.01 pixel per unit, so 32500 sits at the top
                    // edge.
                    this.scaleY = (double)this.height / 65000;
                    // A new Graphics is taken because the old one does not follow the resized
                    // window; the old one is released.
                    g?.Dispose();
                    g = System.Drawing.Graphics.FromHwnd(form.Handle);
                    g.Clear(System.Drawing.Color.White);
                }
            }



            public class OneDraeLineInfo
            {
                public int ident;
                /// <summary>
                /// NaN marks a line with no previous value, so its first Draw only stores the value
                /// and draws nothing.
                /// </summary>
                public double last = Double.NaN;
                public System.Drawing.Pen pen;
            }

            Dictionary<int, OneDraeLineInfo> items = new Dictionary<int, OneDraeLineInfo>();  /* ident, posledni hodnota:double NaN = je to prvni vykreseni */

            /// <summary>
            /// Smaz mnozinu polozek
            /// </summary>
            public void ItemsClear()
            {
                // Unlike ItemsAdd this runs without the lock.
                items.Clear();
            }

            /// <summary>
            /// Pridej polozku
            /// </summary>
            public void ItemsAdd(params OneDraeLineInfo[] itemsIn)
            {
                lock (lockThis)
                {
                    foreach (var item in itemsIn)
                    {
                        items.Add(item.ident, item);
                    }
                }
            }

            /// <summary>
            /// Vykresli jednu hodnotu. Vykresli vsechny hodnoty a nakonec volej this.Next();
            /// </summary>
            /// <param name="valuesIn"></param>
            public void Draw(double[] valuesIn)
            {
                // valuesIn must hold at least three values; draws all lines at the current
                // position and only then advances.
                if (dlgGraph == null) return;

                Draw(0, valuesIn[0]);
                Draw(1, valuesIn[1]);
                Draw(2, valuesIn[2]);
                Next();
            }

            /// <summary>
            /// Vykresli hodnotu
            /// </summary>
            /// <param name="ident"></param>
            /// <param name="actual"></param>
            public void Draw(int ident, double actual, Boolean lastData=false)
            {
                lock (lockThis)
                {
                    // Throws KeyNotFoundException for an ident not added through ItemsAdd.
                    var item = items[ident];
                    if (!Double.IsNaN(item.last))
                    {  /* mam prvni hodnotu */
                        g.DrawLine(item.pen,
                                        this.position, (int)((height / 2) - item.last * scaleY),
                                        this.position + 1, (int)((height / 2) - (actual) * scaleY));
                    }
                    item.last = actual;
                }
            }

            /// <summary>
            /// Posun pozici na dalsi hodnotu
            /// </summary>
            public void Next()
            {
                lock (lockThis)
                {
                    position += 1;
                    // On reaching the right edge the graph restarts at the left on a cleared
                    // canvas; the last values are kept so the first segment after the wrap joins
                    // from them.
                    if (position >= width)
                    {
                        position = 0;
                        g.Clear(System.Drawing.Color.White);
                    }
                }
            }
        }

        public class SimpleWinFormDrawXY
        {
            System.Drawing.Graphics g;
            int width, height;
            const int size = 5;
            object lockThis = new object();
            public double RangeX { get; set; }
            public double RangeY { get; set; }
            double scaleX = 1, scaleY = 1;


           System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black, 1.0f);
           System.Drawing.Brush brush = new System.Drawing.SolidBrush(System.Drawing.Color.Blue);



            /// <summary>
            /// Inicializuj okno dialogu a prislusne controly. Musi byt volano z MTA puvodu !!!
            /// </summary>
            /// <param name="form">Okno</param>
            public void Init(System.Windows.Forms.Form form)
            {
                lock (lockThis)
                {
                    g = System.Drawing.Graphics.FromHwnd(form.Handle);
                    this.Size(form);
                }
            }

            /// <summary>
            /// Uprav zname pri zmene velikosti. Pokud neni volano, nefunguje kreslici platno...
            /// </summary>
            /// <param name="form">Okno</param>
            public void Size(System.Windows.Forms.Form form)
            {
                lock (lockThis)
                {
                    this.width = form.Width;
                    this.height = form.Height;

                    // RangeX and RangeY must be set before Init, since they default to 0 and the
                    // division then gives infinity.
                    scaleX = width / RangeX;
                    scaleY = height / RangeY;

                    g = System.Drawing.Graphics.FromHwnd(form.Handle);
                    g.Clear(System.Drawing.Color.White);
                    g.DrawLine(pen,0,height/2, width, height/2);
                    g.DrawLine(pen, width/2, 0, width/2, height);
                }
            }

            
            public void Draw(int x,int y)
            {
                if (g != null)
                    g.FillEllipse(brush, (int)(width/2+ x*scaleX), (int)(height/2 - y*scaleY), size,size);
            }


        }
    }
}
