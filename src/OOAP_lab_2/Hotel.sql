-- The hotel's database for MariaDB: room types, rooms, customers, orders and the procedures the program calls.
-- Load it as root: mariadb < Hotel.sql (it starts the database anew).
DROP DATABASE IF EXISTS Hotel;
CREATE DATABASE Hotel CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'hotel'@'localhost' IDENTIFIED BY 'hotel';
GRANT ALL ON Hotel.* TO 'hotel'@'localhost';
USE Hotel;

-- ids as in LogickForm.Order.RoomType
CREATE TABLE RoomTypes (id INT PRIMARY KEY, name VARCHAR(50) NOT NULL, price DECIMAL(19, 4) NOT NULL);
INSERT INTO RoomTypes VALUES (1, 'single', 1000), (3, 'simpleDuble', 1500), (4, 'DoubleWhithSofa', 2000),
    (6, 'JuniorSuite', 3000), (5, 'Suite', 5000);

CREATE TABLE Rooms (id INT PRIMARY KEY, type INT NOT NULL REFERENCES RoomTypes (id));
INSERT INTO Rooms VALUES (101, 1), (102, 1), (103, 1), (201, 3), (202, 3), (203, 3),
    (301, 4), (302, 4), (401, 6), (402, 6), (501, 5), (502, 5);

CREATE TABLE Customers (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(50) NOT NULL, sername VARCHAR(50) NOT NULL,
    patronymic VARCHAR(50) NOT NULL, dateOfBirth DATETIME NOT NULL, pasportNumber VARCHAR(14) NOT NULL);

-- state: 1 closed, 2 Booked, 3 Occupied (LogickForm.Order.OrdersType); an order is active while Booked or Occupied
CREATE TABLE Orders (id INT AUTO_INCREMENT PRIMARY KEY, registrationDate DATETIME NOT NULL, exitDate DATETIME NOT NULL,
    state INT NOT NULL, room INT NOT NULL REFERENCES Rooms (id), customer INT NOT NULL REFERENCES Customers (id));
CREATE VIEW ActiveOrders AS SELECT * FROM Orders WHERE state IN (2, 3);

DELIMITER //
CREATE PROCEDURE ActiveOrdersCount()
BEGIN
    DECLARE result INT;
    SELECT COUNT(*) INTO result FROM ActiveOrders;
    SELECT result;
END //

CREATE PROCEDURE ActiveCustomersCount()
BEGIN
    DECLARE result INT;
    SELECT COUNT(DISTINCT o.customer) INTO result FROM ActiveOrders o;
    SELECT result;
END //

-- CurentDate comes as M/D/YYYY: the active orders that end by that day are listed, then closed
CREATE PROCEDURE ClearRoomAtDate(IN CurentDate VARCHAR(10))
BEGIN
    DECLARE day DATE DEFAULT STR_TO_DATE(CurentDate, '%c/%e/%Y');
    SELECT CONCAT(c.sername, ' ', c.name), o.room FROM ActiveOrders o JOIN Customers c ON c.id = o.customer
        WHERE DATE(o.exitDate) <= day;
    UPDATE ActiveOrders o SET o.state = 1 WHERE DATE(o.exitDate) <= day;
END //

CREATE PROCEDURE GetAllFreeRoomsOfType(IN TypeOfRoom INT)
BEGIN
    SELECT r.id FROM Rooms r WHERE r.type = TypeOfRoom
        AND NOT EXISTS (SELECT 1 FROM ActiveOrders o WHERE o.room = r.id) ORDER BY RAND();
END //

-- every room with its type and whether it is free, for the main window
CREATE PROCEDURE GetRooms()
BEGIN
    SELECT r.id, t.name, IF(EXISTS (SELECT 1 FROM ActiveOrders o WHERE o.room = r.id), 'Busy', 'Free')
        FROM Rooms r JOIN RoomTypes t ON t.id = r.type ORDER BY r.id;
END //

CREATE PROCEDURE AddCustomer(IN name VARCHAR(50), IN sername VARCHAR(50), IN patronymic VARCHAR(50),
    IN dateOfBirth DATETIME, IN pasportNumber VARCHAR(14))
BEGIN
    INSERT INTO Customers (name, sername, patronymic, dateOfBirth, pasportNumber)
        VALUES (name, sername, patronymic, dateOfBirth, pasportNumber);
END //

CREATE PROCEDURE FindCustomer(IN pasportNumber VARCHAR(14))
BEGIN
    SELECT c.id FROM Customers c WHERE c.pasportNumber = pasportNumber ORDER BY c.id DESC LIMIT 1;
END //

CREATE PROCEDURE AddOrder(IN registrationDate DATETIME, IN exitDate DATETIME, IN state INT, IN room INT, IN customer INT)
BEGIN
    INSERT INTO Orders (registrationDate, exitDate, state, room, customer)
        VALUES (registrationDate, exitDate, state, room, customer);
END //

CREATE PROCEDURE GetRoomPrice(IN type INT)
BEGIN
    SELECT t.price FROM RoomTypes t WHERE t.id = type;
END //
DELIMITER ;
