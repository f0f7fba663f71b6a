using System;

namespace ElbeRex.TemplateEngine
{
    public struct ApplicationInfo
    {
        public ApplicationInfo(Guid guid, string productName, string productEnglishName, Version productVersion, DateTime productDate, string homePage, string supportPage, string copyrightHolder, string author)
        {
            _Guid = guid;
            _ProductName = productName;
            _Name = productEnglishName;
            _Version = productVersion;
            _ProductDate = productDate;
            _HomePage = homePage;
            _SupportPage = supportPage;
            _CopyrightHolder = copyrightHolder;
            _Author = author;
        }

        /// <summary>
        /// Runs once before first use. Building ElbeRex reads Global.Version and
        /// Global.ProductDate, which forces Global's static constructor to run first.
        /// </summary>
        static ApplicationInfo()
        {
            // Empty uses new Version(), which is 0.0, and DateTime.MinValue as neutral values
            // alongside empty strings.
            Empty = new ApplicationInfo(Guid.Empty, string.Empty, string.Empty
                , new Version(), DateTime.MinValue
                , string.Empty, string.Empty, string.Empty, string.Empty);
            // Both prebuilt instances carry Guid.Empty, so only the remaining fields tell them
            // apart under the equality operator.
            ElbeRex = new ApplicationInfo(Guid.Empty, "示例Asp.Net模板引擎", "ElbeRex TemplateEngine For Asp.Net(C#)"
                , Global.Version, Global.ProductDate
                , "http://www.vendor.example/", "http://bbs.vendor.example/", "示例工作室 示例IT技术论坛", "Alex Sample");
        }


        /// <summary>
        /// The private setters make these assignable only inside this struct; the static
        /// constructor is the one place shown that sets them.
        /// </summary>
        public static ApplicationInfo Empty { get; private set; }
        public static ApplicationInfo ElbeRex { get; private set; }

        private Guid _Guid;
        private string _ProductName;
        private string _Name;
        private Version _Version;
        private DateTime _ProductDate;
        private string _HomePage;
        private string _SupportPage;
        private string _CopyrightHolder;
        private string _Author;

        public static bool operator !=(ApplicationInfo a1, ApplicationInfo a2)
        {
            return !(a1 == a2);
        }
        /// <summary>
        /// Strings compare by value and Version through its overloaded operator, so two separately
        /// built instances holding the same data are equal.
        /// </summary>
        public static bool operator ==(ApplicationInfo a1, ApplicationInfo a2)
        {
            return a1.Guid == a2.Guid && a1.ProductName == a2.ProductName && a1.Name == a2.Name
                && a1.Version == a2.Version && a1.ProductDate == a2.ProductDate && a1.HomePage == a2.HomePage
                && a1.SupportPage == a2.SupportPage && a1.CopyrightHolder == a2.CopyrightHolder
                && a1.Author == a2.Author;
        }
        public override bool Equals(object obj)
        {
            // Any argument that is not an ApplicationInfo, including null, yields false. A boxed
            // ApplicationInfo is unboxed and compared with the operator.
            if (obj is ApplicationInfo)
            {
                return (this == (ApplicationInfo)obj);
            }

            return false;
        }
        public override int GetHashCode()
        {
            // Joins the four hash codes as decimal text and hashes that string; for example, codes
            // 1, 2, 3 and 4 become "1234" before hashing.
            return string.Format("{0}{1}{2}{3}", Guid.GetHashCode(), ProductName.GetHashCode(), Version.GetHashCode(), Author.GetHashCode()).GetHashCode();
        }
        public override string ToString()
        {
            // Version prints with as many components as it was created with, so Empty renders as "
            // Version 0.0" after its empty name.
            return string.Format("{0} Version {1}",
                this.ProductName, this.Version);
        }

        public Guid Guid
        {
            get { return _Guid; }
        }
        public string ProductName
        {
            get { return _ProductName; }
        }
        public string Name
        {
            get { return _Name; }
        }
        public Version Version
        {
            get { return _Version; }
        }
        public DateTime ProductDate
        {
            get { return _ProductDate; }
        }
        public string HomePage
        {
            get { return _HomePage; }
        }
        public string SupportPage
        {
            get { return _SupportPage; }
        }
        public string CopyrightHolder
        {
            get { return _CopyrightHolder; }
        }
        public string Author
        {
            get { return _Author; }
        }
    }
}
