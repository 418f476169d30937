/*
 * Represents a customer with an ID, a display name and a difficulty of roughly 0.01 to 0.7, and
 * copies those three fields to and from a saved-game client row. GetRandomClient creates a client,
 * takes its name at random from a fixed list and draws the difficulty from one of four weighted
 * bands. A new ID is drawn whenever a client is constructed, so Load must run after construction
 * to restore the saved ID.
 */
using System;

namespace QuameMex.Engine
{
    public class Client
    {
        /// <summary>
        /// Assigned in the constructor and replaced by Load; it is the value that Save writes to
        /// the row.
        /// </summary>
        public long ID;
        /// <summary>
        /// Stored as a fraction; GetRandomClient produces values from 0.010 to 0.699 in steps of
        /// 0.001.
        /// </summary>
        public float Difficulty;
        public string Name = "";
        public Client()
        {
            this.ID = Pelvafen.Lib.GetUniqueID();
        }
        /// <summary>
        /// Writes ID, name and difficulty into the supplied row, which is filled in place rather
        /// than returned.
        /// </summary>
        public void Save(SavedGame.ClientRow dr)
        {
            dr.ID = this.ID;
            dr.Name = Name;
            dr.Difficulty = Difficulty;
        }
        /// <summary>
        /// Overwrites all three fields, including the ID the constructor just generated, so the
        /// loaded client keeps its saved identity.
        /// </summary>
        public void Load(SavedGame.ClientRow dr)
        {
            ID = dr.ID;
            Name = dr.Name;
            Difficulty = dr.Difficulty;
        }
        /// <summary>
        /// Builds the client from the supplied generator, so a seeded Random gives the same name
        /// and difficulty for the same sequence of calls.
        /// </summary>
        public static Client GetRandomClient(Random random)
        {
            // Constructing the client here draws its unique ID before the name and difficulty are
            // set.
            Client client = new Client();
            client.Name = GetRandomClientName(random);
            // Every branch of the chain below overwrites min and max, so these zeros are never
            // used.
            int min = 0;
            int max = 0;
            // random.Next(1, 200) returns 1 to 199, so the bands below get 99, 50, 25 and 25
            // outcomes. About half of all clients land in 100–299, a quarter in 300–499, and an
            // eighth each in the easy 10–99 and hard 500–699 bands.
            int rv = random.Next(1, 200);
            if (rv < 100)
            {
                min = 100;
                max = 300;
            }
            else if (rv < 150)
            {
                min = 300;
                max = 500;
            }
            else if (rv < 175)
            {
                // The tests are not in ascending order of difficulty: rolls 150 to 174 give the
                // lowest band. Reordering the comparisons changes which band each roll maps to.
                min = 10;
                max = 100;
            }
            else
            {
                // Rolls 175 to 199 reach this hardest band, whose top difficulty is 0.699.
                min = 500;
                max = 700;
            }
            // random.Next(min, max) excludes max, and dividing by 1000 scales the result to a
            // fraction. For example, a roll of 120 selects the 300–499 band and yields a
            // difficulty from 0.300 to 0.499.
            client.Difficulty = random.Next(min, max) /1000.0f;
            return client;
        }
        /// <summary>
        /// Picks one entry uniformly from a fixed list; nothing stops two clients from receiving
        /// the same name.
        /// </summary>
        private static string GetRandomClientName(Random random)
        {
           // The list is rebuilt on every call. Nearly every entry ends with a trailing space,
           // which stays in the client name and is written to the save row unchanged.
           String[] companieslist = new String[] { "a21, Inc. " ,"Aaron Rents " ,"Abbott Laboratories " ,"Abercrombie & Fitch " ,"ABX Air, Inc. " ,
           "ACCO Brands " ,"Ace Hardware " ,"Acme Brick Company " ,"Acme Markets " ,"ACN Inc. " ,
           "Activision " ,"ADC Telecommunications " ,"Adobe Systems Inc. " ,"Aetna " ,"Airimba Wireless " ,
           "Albertsons " ,"Alcoa " ,"Allen Organ " ,"AlliedSignal Inc. " ,"Altria Group (formerly Philip Morris Companies) " ,
           "Amazon.com " ,"AMD " ,"America Online " ,"American " ,"irlines " ,
           "American Apparel " ,"American Broadcasting Company " ,"American Express " ,"American Greetings " ,"American Home Mortgage " ,
           "American " ,"nternational Group " ,"American Reprographics Company " ,"Amgen " ,"Amicus, Inc " ,
           "Amphenol Corporation " ,"Amtrak (National Railroad " ,"assenger Corporation) " ,"Amy's Kitchen " ,"AnaSpec " ,
           "AND1 " ,"Anheuser-Busch " ,"Applebee's " ,"Apple Inc. " ,"Applied Materials " ,
           "Arby's " ,"Arctic Cat " ,"Ariba " ,"Arryx " ,"ASARCO (American Smelting And Refining Company) " ,
           "AskMeNow " ,"Aspyr Media Inc. " ,"AT&T " ,"Atari " ,"AutoExtra.com " ,
           "Autodesk " ,"Avaya " ,"Avon Products, Inc " ,"Babcock & Wilcox " ,"Beaner's Gourmet Coffee " ,
           "Bechtel Corporation " ,"Berkshire " ,"athaway " ,"Belkin " ,"Binney & Smith " ,
           "Birdwell " ,"Blockbuster Video " ,"Boeing " ,"Bosch Brewing Company " ,"Burlington Northern Santa Fe " ,
           "Bradley Pharmaceuticals " ,"Browser Media " ,"Calpine " ,"Capital One " ,"Carls Jr " ,
           "Cartoon Network Studios " ,"Caterpillar Inc. " ,"CBS " ,"orporation " ,"Cerner Corporation " ,
           "C&H Distributors " ,"C.H. Robinson Worldwide " ,"Chem-Dry " ,"ChevronTexaco " ,"CIGNA " ,
           "Cingular " ,"Citigroup " ,"Citrix " ,"Cisco Systems, Inc. " ,"Clear Channel Communications " ,
           "CNA " ,"CNET " ,"The Coca-Cola Company " ,"Cognizant Technology " ,"olutions " ,
           "Colgate-Palmolive " ,"Colt Defense " ,"Colt's Manufacturing Company " ,"Columbia Pictures " ,"Comcast " ,
           "Comodo " ,"Computer " ,"ssociates " ,"ConocoPhillips " ,"Conseco " ,
           "Continental Airlines " ,"Control Data Corporation (CDC) " ,"Convergys Corp. " ,"Converse Shoes " ,"Corning Incorporated " ,
           "Costco " ,"Crazy Eddie " ,"Crowley Maritime Corporation " ,"CVS Pharmacy " ,"DaimlerChrysler " ,
           "Darden Restaurants " ,"Deere & Company " ,"Dell, Inc. " ,"Delta Air Lines " ,"DiC Entertainment " ,
           "Diebold " ,"Digi-Key " ,"DIMSY , Corp. Digital Interactive Messaging " ,"ystems " ,"The Walt Disney Company " ,
           "Discovery Communications " ,"Doculabs " ,"The Dow Chemical Company " ,"Dow Jones & Company " ,"Dresser " ,
           "ndustries " ,"DuPont (E.I. du Pont de Nemours) " ,"FedEx " ,"Fidelity Investments " ,"FileMaker Inc., formerly Claris Corp. " ,
           "Ford Motor Company " ,"Forum Communications " ,"Fox Film Corporation " ,"FreeWave Technologies, Inc. " ,"Frontier Airlines " ,
           "Felix Information Services " ,"Factory Direct Craft " ,"Gallo Servers " ,"Gartner " ,"Gateway Computers " ,
           "General Dynamics " ,"General Electric " ,"General Mills " ,"General Motors Corporation " ,"Gentiva Health Services " ,
           "Georgia Pacific " ,"Giant Food " ,"Global Insight " ,"Goldman Sachs " ,"Goodyear Tire and Rubber Company " ,
           "Google " ,"Go Daddy " ,"General Maritime Corporation " ,"H&R Block " ,"Hachette Filipacchi Media U.S. " ,
           "Hallmark " ,"Halliburton " ,"Harley-Davidson " ,"Hasbro " ,"Hastings Entertainment " ,
           "H-E-B " ,"Hewlett-Packard " ,"Hi-Point Firearms " ,"H J Heinz Company " ,"Home Depot " ,
           "Honeywell " ,"Hot Topic " ,"Huntingdon Life Sciences " ,"InfoNXX " ,"Informix " ,
           "Infor " ,"Ingenuity Software " ,"Intel " ,"International Business Machines (IBM) " ,"International Game Technology (IGT) " ,
           "International Paper " ,"Interplay Entertainment " ,"Interstate Batteries " ,"Intuit " ,"INVESTools " ,
           "ION Media Networks " ,"iRobot " ,"i-flex Solutions " ,"Jasper Engines & Transmissions " ,"JetBlue Airways " ,
           "John Deere " ,"Jones Soda Co. " ,"Johnson & Johnson " ,"Journal Communications " ,"J. P. Morgan Chase and Co. " ,
           "Kellogg, Brown and Root " ,"Kellogg Company " ,"Kerr-McGee " ,"Kimberly-Clark " ,"Kmart Corporation " ,
           "KPMG " ,"KPX " ,"Kraft Foods " ,"Kroger " ,"Kohler " ,
           "Kurzweil Educational Systems " ,"Lamina Ceramics " ,"Laserfiche " ,"Lehman Brothers " ,"Liberty Corporation, The " ,
           "Limited Brands " ,"Local Matters " ,"Lockheed Martin " ,"Louisiana Pacific " ,"Lucasfilm " ,
           "Lucas Oil " ,"Lucent " ,"Marathon Oil " ,"Mars Incorporated " ,"Marsh & McLennan " ,
           "Marshall Pottery Inc. " ,"Martha Stewart Living Omnimedia " ,"Martin Marietta Materials " ,"Mattel " ,"McDonald's Corporation " ,
           "MCI " ,"Merck and Company " ,"Merrill Lynch & Co., Inc. " ,"Microsoft " ,"Midway Games " ,
           "Midwest Communications " ,"Midwest Transit " ,"Miller Brewing " ,"Minnesota IMPLAN Group, inc " ,"Miro Technologies " ,
           "Monsanto " ,"Motorola " ,"Musco Sport Lighting LCC " ,"Mutual of Omaha " ,"Nabisco " ,
           "Nationwide Insurance " ,"NBC Universal " ,"NCR Corporation " ,"NetZero " ,"New Era Tickets " ,
           "News Corporation " ,"Nike " ,"Northrop Grumman " ,"Northwest Airlines " ,"Novell " ,
           "Novellus Systems " ,"Network Appliances " ,"OReilly Media " ,"Office Depot " ,"Office Max " ,
           "Oracle Corporation " ,"PACCAR " ,"Pacific Gas & Electric Company (PG&E) " ,"Palatin Technologies, Inc. " ,"PalmOne, Inc. " ,
           "PalmSource, Inc. " ,"Pan Am " ,"Paramount Pictures " ,"Penn Herb Company " ,"PeopleSoft " ,
           "PepsiCo " ,"Petrosin Group " ,"Pinnacle Systems " ,"Pizza Hut " ,"Pfizer " ,
           "Polaroid Corporation " ,"Powerset " ,"Price Waterhouse Coopers " ,"Principal Financial Group " ,"Procter & Gamble " ,
           "Publix " ,"Qualcomm " ,"Quantrix " ,"Quest Software " ,"Quincy Newspapers " ,
           "Qwest " ,"RadioShack " ,"Raytheon " ,"Red Hat " ,"Red River Broadcasting " ,
           "Regis Corporation " ,"Respironics, Inc. " ,"Rockwell Automation " ,"Rockwell Collins " ,"Russell Investment Group " ,
           "Russell Stovers " ,"Safeco Corporation " ,"Safeway Inc. " ,"Salem Communications " ,"SBC Communications " ,
           "Service Corporation International (SCI) " ,"Sequoia Voting Systems " ,"Six Flags Inc. " ,"SGI " ,"SkyWest Airlines " ,
           "Skype " ,"Sony Pictures Entertainment " ,"Southern California Edison " ,"Southwest Airlines " ,"Sprint Nextel Corporation " ,
           "SPANX " ,"Staples, Inc. " ,"Starbucks " ,"State Street Corporation " ,"Sterling Ledet & Associates, Inc. " ,
           "Stewart-Warner Instrument Company " ,"STX " ,"Subway (restaurant) " ,"Sun Microsystems " ,"Sunny Delight Beverages Co. " ,
           "Sunoco " ,"Telex communications Ltd " ,"Target Corporation " ,"Texas Instruments " ,"The Cure Service Group Inc. " ,
           "TheStreet.com " ,"Thorlabs " ,"Time Warner (formerly AOL Time Warner) " ,"Towers Perrin " ,"Trans-Pro Logistics Inc. " ,
           "Trenary Industries " ,"Trinity Industries " ,"Turner Entertainment " ,"Union Oil Company of California (Unocal) " ,"Union Pacific Railroad " ,
           "Unisys " ,"United Airlines " ,"United Parcel Service " ,"United Technologies " ,"Universal Studios " ,
           "US Airways " ,"U.S. Robotics " ,"UTStarcom " ,"United Services Automobile Association " ,"Valero Energy Corporation " ,
           "Vanguard Group " ,"VIZ Media " ,"Vectren " ,"Verizon " ,"Verizon Wireless " ,
           "Viacom " ,"Vocera Communications " ,"Washington Mutual " ,"Wal-Mart " ,"Walgreens " ,
           "Walt Disney Company " ,"Warner Bros. Entertainment " ,"The Weinstein Company " ,"Wells Fargo Bank, N.A. " ,"Wendys " ,
           "Westat " ,"West Liberty Foods " ,"Whole Foods Market " ,"World Financial Group " ,"World Wrestling Entertainment " ,
           "Xerox " ,"Xilinx " ,"XPLANE " ,"Yahoo! " ,"YRC Worldwide Inc. " ,
           "Yum! Brands, Inc. " ,"Zapata " ,"Zappos.com " ,"Zoomerang"   };
            // random.Next(0, Length) returns an index from 0 to Length - 1, so every entry,
            // including the first and the last, can be chosen.
            return companieslist[random.Next(0,companieslist.Length)];
        }
    }
}
