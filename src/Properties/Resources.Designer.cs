namespace EvlaFen.Properties
{
    /// <summary>
    /// Acesso tipado às imagens de Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("EvlaFen.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap Hover
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Hover"); }
        }

        internal static System.Drawing.Bitmap Logo_Belderia
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Logo_Belderia"); }
        }

        internal static System.Drawing.Bitmap Logo_softphone
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Logo_softphone"); }
        }

        internal static System.Drawing.Bitmap None
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("None"); }
        }

        internal static System.Drawing.Bitmap Select
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Select"); }
        }

        internal static System.Drawing.Bitmap entrar_hover
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("entrar_hover"); }
        }

        internal static System.Drawing.Bitmap entrar_normal
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("entrar_normal"); }
        }

        internal static System.Drawing.Bitmap fubdo_c_imagem
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("fubdo_c_imagem"); }
        }

        internal static System.Drawing.Bitmap gear_icon
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("gear_icon"); }
        }

        internal static System.Drawing.Bitmap gif_64
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("gif_64"); }
        }

        internal static System.Drawing.Bitmap icone_fechar_box_sem_fundo
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("icone_fechar_box_sem_fundo"); }
        }

        internal static System.Drawing.Bitmap icone_minimizar_box_sem_fundo
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("icone_minimizar_box_sem_fundo"); }
        }
    }
}
